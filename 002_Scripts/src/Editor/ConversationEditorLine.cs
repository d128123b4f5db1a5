/*
 * Draws a connector from a parent node's out peg to a child node's in peg as a chain of short
 * LineRenderer segments routed around obstacles. ConstructLine runs a grid search in steps of
 * ConversationEditorLineSegment.segmentLength over the openPoints and closedPoints lists.
 * CheckPoint adds or re-parents the neighbours that CastToPoint reports as reachable. The found
 * route is then walked back through parent links and drawn through CreateLineSegment. Existing
 * segments are reused from the end of lineSegments before new ones are made, and any left over are
 * destroyed afterwards. UpdateLine rebuilds the whole line when any segment's span is blocked, and
 * DestroyLine removes every object the line owns.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using TMPro;

public class ConversationEditorLine
{
    /// <summary>
    /// Parent for every segment GameObject created here; DestroyLine destroys it along with the
    /// segments.
    /// </summary>
    public GameObject segmentHolder;

    public GameObject startPoint;
    public GameObject endPoint;

    public List<ConversationEditorLineSegment> lineSegments;
    public LineRenderer lineRenderer;
    /// <summary>
    /// Index into the parent node's outPegs that ConstructLine starts from, so each out peg of a
    /// node routes its own line.
    /// </summary>
    public int lineNumber;


    /// <summary>
    /// Search frontier and expanded set for ConstructLine; they live across calls and are cleared
    /// at the end of each ConstructLine so the next search starts empty.
    /// </summary>
    List<ConversationEditorLinePoint> openPoints;
    List<ConversationEditorLinePoint> closedPoints;


    /// <summary>
    /// Reuse cursor into lineSegments: -1 makes CreateLineSegment instantiate a new segment,
    /// otherwise it reuses the segment at this index and steps down. ConstructLine sets it to Count
    /// - 1, so a rebuild over three old segments overwrites indices 2, 1 and 0 in that order before
    /// creating any new ones.
    /// </summary>
    int segmentIndex = -1;

    /// <summary>
    /// Maximum number of path search iterations before the line is drawn straight to its end
    /// </summary>
    private const int MAXRAYCASTATTEMPTS = 500;

    /// <summary>
    /// Line types for drawing different segments of the line
    /// </summary>
    enum LineType
    {
        /// <summary>
        /// Only Start gets a distinct color (white fading to red); Middle and End both draw solid
        /// red.
        /// </summary>
        Start = 0,
        Middle = 1,
        End = 2
    }

    /// <summary>
    /// Constructor - Default
    /// </summary>
    /// <param name="start"></param>
    /// <param name="end"></param>
    public ConversationEditorLine(GameObject segmentHolder, GameObject start, GameObject end, int lineNumber)
    {
        this.segmentHolder = segmentHolder;
        startPoint = start;
        endPoint = end;
        lineSegments = new List<ConversationEditorLineSegment>();
        openPoints = new List<ConversationEditorLinePoint>();
        closedPoints = new List<ConversationEditorLinePoint>();
        this.lineNumber = lineNumber;
    }

    /// <summary>
    /// Creates a renderable segment of a line
    /// </summary>
    /// <param name="lineGameObject"></param>
    /// <param name="start"></param>
    /// <param name="end"></param>
    /// <param name="type"></param>
    /// <returns></returns>
    private ConversationEditorLineSegment CreateLineSegment(GameObject lineGameObject, ConversationEditorLinePoint start, ConversationEditorLinePoint end, ConversationEditorLine.LineType type)
    {
        ConversationEditorLineSegment lineSegment = null;
        CapsuleCollider linecollider = null;

        if (segmentIndex == -1)
        {
            // The prefab is spawned at the midpoint only on first creation; reused segments are
            // moved to the same midpoint further down.
            Vector3 center = (start.position + end.position) / 2;

            GameObject newLine = Object.Instantiate(ConversationEditor.m_singleton.prefabLineRenderer, center, Quaternion.identity);

            LineRenderer renderer = newLine.GetComponent<LineRenderer>();

            renderer.transform.parent = lineGameObject.transform;

            renderer.SetPosition(0, start.position);
            renderer.SetPosition(1, end.position);

            // The capsule is sized to the segment's length and turned with its transform further
            // down, so it covers the drawn segment; radius 0.1 keeps it thin.
            linecollider = newLine.AddComponent<CapsuleCollider>();
            linecollider.center = new Vector3(0, 0, 0);
            linecollider.radius = 0.1f;

            lineSegment = new ConversationEditorLineSegment(start, end, renderer);
            lineSegments.Add(lineSegment);
        }
        else
        {
            lineSegment = lineSegments[segmentIndex];
            lineSegment.SetPositions(start, end);
            linecollider = lineSegments[segmentIndex].lineRenderer.GetComponent<CapsuleCollider>();
            segmentIndex--;
        }

        Vector3 lineComponentPos = new Vector3((start.position.x + end.position.x) / 2, (start.position.y + end.position.y) / 2, (start.position.z + end.position.z) / 2);
        switch (type)
        {
            case (LineType.Start):
                lineSegment.lineRenderer.startColor = Color.white;
                lineSegment.lineRenderer.endColor = Color.red;
                break;
            case (LineType.Middle):
                lineSegment.lineRenderer.startColor = Color.red;
                lineSegment.lineRenderer.endColor = Color.red;
                break;
            case (LineType.End):
                lineSegment.lineRenderer.startColor = Color.red;
                lineSegment.lineRenderer.endColor = Color.red;
                break;
        }

        lineSegment.lineRenderer.transform.position = lineComponentPos;
        // A capsule's default axis is local Y, so its height is set to the segment length and the
        // rotation below turns that Y axis onto the segment direction.
        linecollider.height = Vector3.Distance(start.position, end.position);

        // Vector3.Angle only returns 0 to 180 degrees. When AngleDir reports -1 about
        // Vector3.back, the angle is mirrored to 360 minus it (90 becomes 270), giving a full turn
        // that is applied as a negative Z rotation.
        Vector3 dir = start.position - end.position;
        float angle = Vector3.Angle(Vector3.up, dir);
        if (ConversationEditor.AngleDir(Vector3.up, dir, Vector3.back) == -1)
        {
            angle = Mathf.Abs(angle - 360.0f);

        }
        lineSegment.lineRenderer.transform.localEulerAngles = new Vector3(0, 0, -angle);


        return lineSegment;
    }

    /// <summary>
    /// Erases the line from the scene.
    /// </summary>
    public void DestroyLine()
    {
        foreach(ConversationEditorLineSegment segment in lineSegments)
        {
            // Segments are removed immediately rather than at the end of the frame, unlike the
            // leftover cleanup in ConstructLine, which uses Destroy.
            Object.DestroyImmediate(segment.lineRenderer.gameObject);
        }

        Object.DestroyImmediate(segmentHolder);
        lineSegments.Clear();
        startPoint = null;
        endPoint = null;
    }

    /// <summary>
    /// Locates the point from which the collision occurs then sets the next line segment point to start at the obstruction
    /// Then moves to just beyond the obstruction by a set number of points to create the occlusion effect
    /// </summary>
    public void ConstructLine()
    {
        // The out peg chosen by lineNumber and the child's single in peg give the world-space
        // endpoints; both objects must carry ConversationEditorNode.
        ConversationEditorNode parent = startPoint.GetComponent<ConversationEditorNode>();
        ConversationEditorNode child = endPoint.GetComponent<ConversationEditorNode>();
        Vector3 linestart = parent.outPegs[lineNumber].gameObject.transform.position;
        Vector3 lineend = child.inPeg.gameObject.transform.position;

        // The search is seeded with a point half a unit below the peg rather than the peg itself,
        // so the route first drops out of the node. The Start segment later joins the peg to this
        // escape point.
        Vector3 escapestart = new Vector3(linestart.x, linestart.y - 0.5f, linestart.z);
        ConversationEditorLinePoint currentPoint = new ConversationEditorLinePoint(linestart, null);
        ConversationEditorLinePoint escapePoint = new ConversationEditorLinePoint(escapestart, null);
        ConversationEditorLinePoint finalPos = new ConversationEditorLinePoint(lineend, null);

        openPoints.Add(escapePoint);

        bool goalReached = false;
        int index = 0;

        segmentIndex = lineSegments.Count - 1;

        // When the end is within one segment length on both X and Y, or CastToPoint from the peg
        // to a spot a quarter unit above the in peg returns true, the search is skipped. The Start
        // segment then runs straight from the peg to the in peg.
        if (Mathf.Abs(finalPos.position.x - currentPoint.position.x) < ConversationEditorLineSegment.segmentLength && Mathf.Abs(finalPos.position.y - currentPoint.position.y) < ConversationEditorLineSegment.segmentLength)
        {
            escapePoint = finalPos;
            goalReached = true;
        }


        Vector3 checkCollide = new Vector3(lineend.x, lineend.y + 0.25f, lineend.z);
        if (currentPoint.CastToPoint(checkCollide) || (Mathf.Abs(finalPos.position.x - currentPoint.position.x) < ConversationEditorLineSegment.segmentLength && Mathf.Abs(finalPos.position.y - currentPoint.position.y) < ConversationEditorLineSegment.segmentLength))
        {
            escapePoint = finalPos;
            goalReached = true;
        }

        // Each pass expands the open point with the lowest score, taking the first one on ties,
        // and tests its four grid neighbours one segmentLength away. After MAXRAYCASTATTEMPTS
        // passes, or when the frontier empties, the line falls back to one straight segment.
        while(!goalReached && index < MAXRAYCASTATTEMPTS)
        {
            if(openPoints.Count == 0)
            {
                escapePoint = finalPos;
                goalReached = true;
            }
            else
            {

                float currentscore = openPoints[0].score;
                int currentindex = 0;

                for (int i = 0; i < openPoints.Count; ++i)
                {
                    if (openPoints[i].score < currentscore)
                    {
                        currentscore = openPoints[i].score;
                        currentindex = i;
                    }
                }
                ConversationEditorLinePoint current = openPoints[currentindex];

                Vector3 down = new Vector3(current.position.x, current.position.y - ConversationEditorLineSegment.segmentLength, current.position.z);
                Vector3 right = new Vector3(current.position.x + ConversationEditorLineSegment.segmentLength, current.position.y, current.position.z);
                Vector3 left = new Vector3(current.position.x - ConversationEditorLineSegment.segmentLength, current.position.y, current.position.z);
                Vector3 up = new Vector3(current.position.x, current.position.y + ConversationEditorLineSegment.segmentLength, current.position.z);
                CheckPoint(down, current, lineend);
                CheckPoint(right, current, lineend);
                CheckPoint(left, current, lineend);
                CheckPoint(up, current, lineend);

                /// We found the goal
                if (Mathf.Abs(lineend.x - current.position.x) < ConversationEditorLineSegment.segmentLength && Mathf.Abs(lineend.y - current.position.y) < ConversationEditorLineSegment.segmentLength)
                {
                    // Segments are emitted from the goal backwards: End runs from this point to
                    // the in peg, then Middle segments follow parent links up to the escape point,
                    // whose parent is null.
                    CreateLineSegment(segmentHolder, current, finalPos, LineType.End);
                    ConversationEditorLinePoint currentSegment = current.parentPoint;
                    ConversationEditorLinePoint lastSegment = current;
                    while (currentSegment != null)
                    {
                        CreateLineSegment(segmentHolder, currentSegment, lastSegment, LineType.Middle);
                        lastSegment = currentSegment;
                        currentSegment = currentSegment.parentPoint;
                    }
                    goalReached = true;
                }
                openPoints.Remove(current);
                closedPoints.Add(current);

                index++;
            }
        }

        // Reached only when the attempts ran out; no route segments were drawn, so the Start
        // segment spans straight to the in peg.
        if (!goalReached)
        {
            escapePoint = finalPos;
        }

        // Created last, so when segments are being reused it takes the lowest index still
        // available.
        CreateLineSegment(segmentHolder, currentPoint, escapePoint, LineType.Start);

        openPoints.Clear();
        closedPoints.Clear();

        // Old segments the new route did not reuse sit at indices 0 to segmentIndex. They are
        // destroyed from the top down so that RemoveAt does not shift the indices still to visit.
        while(segmentIndex != -1)
        {
            GameObject todelete = lineSegments[segmentIndex].lineRenderer.gameObject;
            Object.Destroy(todelete);
            lineSegments.RemoveAt(segmentIndex);
            segmentIndex--;
        }
    }

    /// <summary>
    /// Check if the line is still the same size as it last was
    /// </summary>
    public void UpdateLine()
    {
        ConversationEditorLineSegment segToUpdate = null;

        foreach (ConversationEditorLineSegment lineSegment in lineSegments)
        {
            // A false result from CastToPoint is treated as the segment's span being blocked. Any
            // single blocked segment rebuilds the whole line through ConstructLine, which reuses
            // the existing segments.
            if (!lineSegment.startPoint.CastToPoint(lineSegment.endPoint.position))
            {
                segToUpdate = lineSegment;
            }
        }

        if (segToUpdate != null)
        {
            ConstructLine();
        }

    }

    // Helper Functions
    private bool PointIsClosed(Vector3 position)
    {
        foreach (ConversationEditorLinePoint point in closedPoints)
        {
            // Unity's Vector3 equality is approximate, so grid positions built from repeated
            // additions of segmentLength still match earlier ones.
            if (point.position == position)
            {
                return true;
            }
        }
        return false;
    }

    private ConversationEditorLinePoint PointIsOpen(Vector3 position)
    {
        foreach (ConversationEditorLinePoint point in openPoints)
        {
            if (point.position == position)
            {
                return point;
            }
        }
        return null;
    }

    private void CheckPoint(Vector3 newPointPosition, ConversationEditorLinePoint currentPoint, Vector3 endingPosition)
    {
        // Closed points are ignored. An open point is re-parented when reaching it through
        // currentPoint is shorter: traversed 3L against the current point's L plus L, which is 2L.
        // A new point is added only if CastToPoint from currentPoint returns true, so unreachable
        // neighbours never enter the frontier.
        if (!PointIsClosed(newPointPosition))
        {
            ConversationEditorLinePoint newPoint = PointIsOpen(newPointPosition);
            if (newPoint != null)
            {
                if (newPoint.pathLengthTraversed > currentPoint.pathLengthTraversed + ConversationEditorLineSegment.segmentLength)
                {
                    newPoint.parentPoint = currentPoint;
                    newPoint.pathLengthTraversed = currentPoint.pathLengthTraversed + ConversationEditorLineSegment.segmentLength;
                    newPoint.CalculateScore(endingPosition);
                }
            }
            else if (currentPoint.CastToPoint(newPointPosition))
            {
                ConversationEditorLinePoint pointToAdd = new ConversationEditorLinePoint(newPointPosition, currentPoint);
                pointToAdd.CalculateScore(endingPosition);
                openPoints.Add(pointToAdd);
            }
        }
    }
}
