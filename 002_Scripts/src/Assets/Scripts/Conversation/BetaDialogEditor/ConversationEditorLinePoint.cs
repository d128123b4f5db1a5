/*
 * Holds one point in a route search for editor lines, in the manner of A*. Each point links to the
 * parent it was reached from, adds one fixed segment length to the parent's traversed length, and
 * scores itself as traversed length plus straight distance to the goal. CastToPoint tests whether
 * a straight ray to a target crosses only objects tagged as editor lines or pegs.
 */
using UnityEngine;

public class ConversationEditorLinePoint
{
    public Vector3 position;
    public float score;
    public float pathLengthTraversed;
    public float pathLengthRemaining;
    public ConversationEditorLinePoint parentPoint;

    public ConversationEditorLinePoint()
    {
        position = Vector3.zero;
        score = 0;
        pathLengthTraversed = 0;
        pathLengthRemaining = 0;
    }

    public ConversationEditorLinePoint(Vector3 position, ConversationEditorLinePoint parent)
    {
        this.position = position;
        this.parentPoint = parent;
        if (parentPoint != null)
        {
            // The step adds the fixed segmentLength, not the real distance from the parent: with
            // the default 2.0, a parent at 4 gives 6. With no parent, the traversed length stays
            // 0.
            pathLengthTraversed = parentPoint.pathLengthTraversed + ConversationEditorLineSegment.segmentLength;
        }
    }

    public ConversationEditorLinePoint(ConversationEditorLinePoint toCopy)
    {
        // A null source leaves a zeroed point with no parent.
        if (toCopy == null) return;

        position = toCopy.position;
        parentPoint = toCopy.parentPoint;
        score = toCopy.score;
        pathLengthTraversed = toCopy.pathLengthTraversed;
        pathLengthRemaining = toCopy.pathLengthRemaining;
    }

    public void CalculateScore(Vector3 endPosition)
    {
        // Call this after construction; a point with traversed 4 and goal distance 3 scores 7.
        pathLengthRemaining = Vector3.Distance(position, endPosition);
        score = pathLengthTraversed + pathLengthRemaining;
    }

    public bool CastToPoint(Vector3 endPosition)
    {
        Vector3 direction = (endPosition - position);
        float len = Vector3.Distance(endPosition, position);

        // The cast stops at the target, so objects beyond it are ignored; with no hits the path
        // counts as clear.
        RaycastHit[] hits = Physics.RaycastAll(new Ray(position, direction), len);
        for (int i = 0; i < hits.Length; i++)
        {
            RaycastHit hit = hits[i];
            // If hit anything other than Line or Peg Peg

            if (!hit.transform.gameObject.CompareTag("ConvoEditorLine") && !hit.transform.gameObject.CompareTag("ConvoEditorPeg"))
            {
                return false;
            }
        }
        return true;
    }
}
