using UnityEngine;

//! The class that moves and actually holds the camera that views all ConversationNodes in the ConversationEditor.
public class ConversationEditorCameraController : MonoBehaviour {

    public float DragSpeedModifier;
    public static ConversationEditorCameraController m_Singleton;
    private float InitialDragSpeed = 1.5f;
    private float dragSpeed;



    void Start()
    {
        if (!m_Singleton)
        {
            m_Singleton = this;
        }
        // Drag speed is 1.5 times the modifier, e.g. a modifier of 2 gives 3.
        dragSpeed = InitialDragSpeed * DragSpeedModifier;
    }
        
    void Update()
    {

    }

    //! Moves the camera to the center of all conversation nodes (takes the average of the position of all ConversationNodes in the tree).
    public void RecenterCamera()
    {
        Vector2 centroid = Vector2.zero;
        foreach (GameObject go in ConversationEditor.convoTree.mTree.Values)
        {
            Vector2 nodePosition = go.GetComponent<ConversationEditorNode>().Position;
            centroid += nodePosition;
        }
        // With an empty tree the centroid stays zero and the camera moves to (0, 0).
        int numNodes = ConversationEditor.convoTree.mTree.Values.Count;
        if(numNodes > 0)
        centroid /= numNodes;

        // Only x and y change; the camera keeps its depth.
        transform.position = new Vector3(centroid.x, centroid.y, transform.position.z);
    }

    //! Allows the camera to zoom out of the conversation editor to see more nodes.
    public void ZoomOut()
    {
        // The size drops by 1 but not below 3, and drag speed follows it: size 10 becomes 9, speed
        // 13.5.
        Camera.main.orthographicSize = Mathf.Max(Camera.main.orthographicSize - 1f, 3f);
        DragSpeedModifier = Camera.main.orthographicSize;
        dragSpeed = InitialDragSpeed * DragSpeedModifier;
    }

    //! Allows the camera to zoom into the conversation editor to see nodes more clearly.
    public void ZoomIn()
    {
        // The size grows by 1 up to 30; at size 30 the drag speed is 45.
        Camera.main.orthographicSize = Mathf.Min(Camera.main.orthographicSize + 1f, 30f);
        DragSpeedModifier = Camera.main.orthographicSize;
        dragSpeed = InitialDragSpeed * DragSpeedModifier;
    }

    //! Unused -- moves the camera in a specified direction.  This is what happens when you drag the screen to move around.
    public void Move(Vector3 moveToDirection)
    {
        // The direction is negated and scaled by dragSpeed; z is always 0.
        Vector3 translationVec = new Vector3(-(moveToDirection.x * dragSpeed),
            -(moveToDirection.y * dragSpeed), 0f);
        transform.Translate(translationVec, Space.World);
    }
}
