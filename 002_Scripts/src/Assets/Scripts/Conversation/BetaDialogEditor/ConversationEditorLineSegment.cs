/*
 * Pairs a start and end point with the LineRenderer that draws the straight piece between them;
 * segmentLength is the fixed step that each new point adds to its traversed length.
 */
using UnityEngine;

public class ConversationEditorLineSegment
{
    public ConversationEditorLinePoint startPoint;
    public ConversationEditorLinePoint endPoint;
    public LineRenderer lineRenderer;
    public ConversationEditorLineSegment parentSegment;

    // Scoring
	public static float segmentLength = 2.0f;

    public ConversationEditorLineSegment(ConversationEditorLinePoint start, ConversationEditorLinePoint end, LineRenderer renderer)
    {
        startPoint = start;
        endPoint = end;
        lineRenderer = renderer;
    }

    public void SetPositions(ConversationEditorLinePoint start, ConversationEditorLinePoint end)
    {
        // Re-enables the renderer before writing positions 0 and 1, so the renderer needs at least
        // two positions.
        lineRenderer.enabled = true;
        startPoint = start;
        endPoint = end;
        lineRenderer.SetPosition(0, start.position);
        lineRenderer.SetPosition(1, end.position);
    }
}
