/*
 * Turns mouse and keyboard input in the conversation editor into camera panning and zoom, node
 * selection and dragging, peg-to-peg connections, and right-click line deletion or node
 * highlighting. Update runs each frame: it stops at once when the GUI controller disables mouse
 * input, otherwise it handles keyboard panning, shift-drag box selection, the star cursor, scroll
 * zoom, and passes button presses to MouseDown. Selection state is kept in static fields, and
 * MouseDown and MouseUp pair up through mMouseDown, mSelectedObject and DoubleClickStart. A press
 * on a peg creates a temporary "EditorLine" child that OnGUI stretches to the cursor until MouseUp
 * connects it or DeSelectPeg destroys it.
 */
using UnityEngine;
using System.Collections;

public class ConversationEditorInputController : MonoBehaviour 
{
    /// <summary>
    /// Mode for the next node click: Start or Continue makes that click mark the node through
    /// ChangeStartContinue and shows the star cursor, and MouseDown resets it to None after a
    /// press.
    /// </summary>
    public static NodeTypeSelection nodeTypeSelection;
    /// <summary>
    /// Copied once in Start and used for zoom, recentering and both kinds of panning.
    /// </summary>
    private ConversationEditorCameraController ConvoEditorCamera;
    /// <summary>
    /// Mouse position measured from the screen centre, recomputed each frame; OldMousePosition
    /// keeps the previous frame's value so their difference is the per-frame drag delta.
    /// </summary>
    private Vector3 NewMousePosition;
    private Vector3 OldMousePosition;
    /// <summary>
    /// Time.time of the last left release, set in MouseUp; a left press less than
    /// DoubleClickInterval later runs DoubleClick instead of the normal click logic.
    /// </summary>
    private float DoubleClickStart;
    /// <summary>
    /// True from a left press until the left release; Update only drags or pans while it is set.
    /// </summary>
    private bool mMouseDown;
    /// <summary>
    /// True while a left drag over empty space pans the camera; MouseDown skips click handling and
    /// MouseUp skips peg connection while it is set.
    /// </summary>
    private bool draggingScreen;
    /// <summary>
    /// Holds the node root found two parents above the raycast hit, set on a left press and cleared
    /// on release.
    /// </summary>
    private GameObject mSelectedObject;            // The selected RIGidbody
    /// <summary>
    /// Set when a node is right-clicked; while it is non-null the right-button branch does no
    /// raycast, and nothing in this class clears it.
    /// </summary>
    public static GameObject mSelectedNode; // selectedNode Object
    /// <summary>
    /// Instantiated as "HighlightEditor" under the right-clicked node's asset object.
    /// </summary>
    public GameObject mHighlight;               // selectedNode Highlight Object
    /// <summary>
    /// Instantiated as the temporary "EditorLine" under a pressed peg.
    /// </summary>
    public GameObject mLine;                    // Line Gameobject
    /// <summary>
    /// The line component picked by the last right-click on a line; mLineNode and mLineIndex, taken
    /// from it, are what DeleteLine hands to DisconnectNodes.
    /// </summary>
    public static ConversationEditorLineComponent mLineHit;
    /// <summary>
    /// Peg a connection is being dragged from; while non-null it has an "EditorLine" child that
    /// OnGUI redraws.
    /// </summary>
    public static GameObject mSelectedPeg;
    private static GameObject mLineNode;
    private static int mLineIndex;

    private ConvoEditorGUIController guiController;
    public static  ConversationEditorInputController s_singleton;

    /// <summary>
    /// Example: release at t = 3.00 and press at t = 3.15 gives 0.15 &lt; 0.20, so it counts as a
    /// double click.
    /// </summary>
    private float DoubleClickInterval = 0.20f;                       // Time limit between the click.
    /// <summary>
    /// Multi-selection of node GameObjects, stored untyped so every read casts back to GameObject;
    /// adding an entry sets that node's selected flag and clearing the list resets each flag to
    /// false.
    /// </summary>
    static System.Collections.ArrayList mSelectedNodes = new System.Collections.ArrayList();

    private enum MouseButtons
    {
        Left,
        Right,
        Middle
    } // Mouse Button Enum

    // Use this for initialization
    void Start ()
    {
        // Set here, so it stays null until this component's Start has run.
        s_singleton = this;

        nodeTypeSelection = NodeTypeSelection.None;
        NewMousePosition = Vector3.zero;
        // Read once, so the camera controller's singleton must already be assigned when this Start
        // runs.
        ConvoEditorCamera = ConversationEditorCameraController.m_Singleton;
        // The GUI controller must sit on the same GameObject; Update checks its DisableMouseInput
        // every frame.
        guiController = transform.GetComponent<ConvoEditorGUIController>();
	
	}
	#region DragSelect
    /// <summary>
    /// The four sides of the selection rectangle, created on the first DragSelect and then reused;
    /// linesLoaded records that they exist.
    /// </summary>
    GameObject topLine, bottomLine, leftLine, rightLine;
    /// <summary>
    /// World-space corner where the current box selection started.
    /// </summary>
    Vector3 startMousePosition;
    bool linesLoaded = false;
    bool isSelecting = false;
    /// <summary>
    /// Set on each Shift+press so DragSelect re-anchors the start corner, since linesLoaded stays
    /// true after the first selection.
    /// </summary>
    bool restartSelect = false;
    #endregion
	// Update is called once per frame
	void Update ()
    {
        // Returning here also skips keyboard panning, zoom and selection for the frame.
        if(guiController.DisableMouseInput)
            return;

	    KeyboardControls();

        #region DragSelect
        // Shift plus a left press starts box selection; isSelecting then lasts until the left
        // button is released, even if Shift is let go.
        if(Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
        {
            if(Input.GetMouseButtonDown(0))
            {
                restartSelect = true;
                isSelecting = true;
            }
        }
        if (isSelecting)
        {
            DragSelect();

        }
        // A left release ends any box selection; the lines are collapsed rather than destroyed so
        // the next selection can reuse them.
        if (Input.GetMouseButtonUp(0))
        {
            RemoveSelectionLines();
            isSelecting = false;
            // MouseUp for the left button is reached here and also from OnGUI's MouseUp event.
            MouseUp(MouseButtons.Left);
        }
        #endregion

        // The star follows the pointer only in Start or Continue mode and is destroyed in every
        // other mode.
        if (nodeTypeSelection == NodeTypeSelection.Continue || nodeTypeSelection == NodeTypeSelection.Start) DrawStarCursor();
        else DestroyImmediate(StarCursor);

        OldMousePosition = NewMousePosition;
        NewMousePosition = Input.mousePosition;

        // Centres the coordinates: on a 1920x1080 screen a pointer at (960, 540) becomes (0, 0).
        NewMousePosition.x -= Screen.width / 2;
        NewMousePosition.y -= Screen.height / 2;

        // Camera Movement With Scrollwheel
        if (Input.GetAxis("Mouse ScrollWheel") > 0)
        {
            ConvoEditorCamera.ZoomOut();
        }
        if (Input.GetAxis("Mouse ScrollWheel") < 0)
        {
            ConvoEditorCamera.ZoomIn();
        }

		// Recenter Camera
        if(Input.GetKeyDown(KeyCode.C))
        {
			ConvoEditorCamera.RecenterCamera();
            // Returning skips press handling and dragging for this frame.
            return;
        }

        // Detect Mouse Down
        if (Input.GetMouseButtonDown(0) && !isSelecting)
        {
            MouseDown(MouseButtons.Left);
        }
        else if (Input.GetMouseButtonDown(1))
        {
            MouseDown(MouseButtons.Right);
        }

        // No drag unless the left button is held; on the first frame OldMousePosition is still the
        // zero set in Start, so no jump is applied.
        if (OldMousePosition == Vector3.zero || !mMouseDown) { draggingScreen = false; return; }
        // Three drag cases: a pressed node, a held peg, or empty space, which pans the camera.
        if (mSelectedObject != null)
        {
            if(mSelectedNodes.Count > 0)
            {
                if(mMouseDown)
                {
                    for(int i = 0;i < mSelectedNodes.Count; i++)
                    {
                    }
                }
            }
            else
            {
                // Dragging node
                if (mSelectedObject.GetComponent<ConversationEditorNode>())
                {
                    // A single node with no multi-selection gets its dragging flag set each held
                    // frame; its StartDragFrom was recorded at press time in MouseDown.
                    mSelectedObject.GetComponent<ConversationEditorNode>().dragging = true;
                }
            }
        }
        // When Dragging peg
        else if (mSelectedPeg != null)
        {
            // While dragging from a peg the camera stays still, and OnGUI draws the line to the
            // cursor instead.
            if (mSelectedPeg.GetComponent<ConvoEditorPeg>()) { draggingScreen = false; return; }
        }
        else
        {
            // Turns the pixel delta into viewport units: for a full-screen camera 1000 pixels
            // wide, a 100-pixel move becomes 0.1 in x.
            Vector3 MouseMove = Camera.main.ScreenToViewportPoint(NewMousePosition - OldMousePosition);
            ConvoEditorCamera.Move(MouseMove);
            // Stays true until the button is released and the early exit above clears it.
            draggingScreen = true;
        }
    }

    void OnGUI()
    {
        // OnGUI can run several times per frame, and only left-button MouseUp events reach
        // MouseUp.
        if (Event.current.type == EventType.MouseUp && Event.current.button == 0)
        {
            MouseUp(MouseButtons.Left);
        }
        // Redraws the temporary line on each GUI pass while a peg is held.
        if (mSelectedPeg != null) DrawLineToCursor();
    }

    // Mouse Down Click
    private void MouseDown(MouseButtons mouseButton)
    {
        switch (mouseButton)
        {
            case MouseButtons.Left:
                {
                    // Set before any early break, so every left press enables dragging in Update
                    // until the release.
                    mMouseDown = true;

                    // Check if the time between the last click and this click within the interval and perform a double click.
                    if (Time.time - DoubleClickStart < DoubleClickInterval) DoubleClick();

                    else if (!draggingScreen)
                    {
                        // GUI rectangles measure y from the top and Input.mousePosition from the
                        // bottom, so y is flipped: on a 1080-pixel-high screen, mouse y 100
                        // becomes 980.
                        Vector3 mousePosRect = new Vector3(Input.mousePosition.x, Screen.height - Input.mousePosition.y, 0);
                        // Clicks inside the open right-click menu are left to the GUI.
                        if (ConvoEditorGUIController.ClickEditMenuRect.Contains(mousePosRect) && ConvoEditorGUIController.ShowClickEditMenu) break;
                        if (!ConvoEditorGUIController.EditMenuRect.Contains(mousePosRect))
                            ConvoEditorGUIController.ShowEditMenu = false;
                        // While a node is still held, the press only closes the right-click menu.
                        if (mSelectedObject) { ConvoEditorGUIController.ShowClickEditMenu = false; break; }

                        bool isPeg = false;
                        GameObject peg = null;
                        RaycastHit hit;
                        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                        // Casts 100 units into the scene from the pointer.
                        if (Physics.Raycast(ray, out hit, 100.0f))
                        {
                            // Check if Line Renderer hit for deleting
                            if (hit.transform.gameObject.GetComponent<LineRenderer>())
                            {
                                // Returning leaves the whole method, so the peg selection, the
                                // click menu and nodeTypeSelection are not reset for a press on a
                                // line.
                                return;
                            }

                            // Every collider the ray can hit must have a parent and grandparent;
                            // the grandparent is taken as the node root.
                            GameObject node = hit.transform.parent.gameObject.transform.parent.gameObject;
                            if (node.GetComponent<ConversationEditorNode>())
                            {
                                // In Start or Continue mode this press also marks the node.
                                ChangeStartContinue(node.GetComponent<ConversationEditorNode>());
                                mSelectedObject = node;
                                // Ctrl toggles the node's membership in the multi-selection.
                                if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
                                {
                                    // Single Node Deselect / Select from mSelectedNodes
                                    if (mSelectedNodes.Contains(mSelectedObject))
                                    {
                                        mSelectedNodes.Remove(mSelectedObject);
                                        mSelectedObject.GetComponent<ConversationEditorNode>().selected = false;
                                    }
                                    else
                                    {
                                        mSelectedNodes.Add(mSelectedObject);
                                        mSelectedObject.GetComponent<ConversationEditorNode>().selected = true;
                                        mSelectedObject.GetComponent<ConversationEditorNode>().StartDragFrom = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                                        // Each selected node gets dragging and the same
                                        // StartDragFrom, so the group moves together from one
                                        // reference point.
                                        for (int i = 0; i < mSelectedNodes.Count; i++)
                                        {
                                            ((GameObject)mSelectedNodes[i]).GetComponent<ConversationEditorNode>().dragging = true;
                                            ((GameObject)mSelectedNodes[i]).GetComponent<ConversationEditorNode>().StartDragFrom = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                                        }
                                    }
                                }
                                else if(mSelectedObject.GetComponent<ConversationEditorNode>().selected == false)
                                {
                                    for (int i = 0; i < mSelectedNodes.Count; i++)
                                    {
                                            ((GameObject)mSelectedNodes[i]).GetComponent<ConversationEditorNode>().selected = false;
                                    }
                                    mSelectedNodes.Clear();
                                }
                                else
                                {
                                    // Move Multiple
                                    for (int i = 0; i < mSelectedNodes.Count; i++)
                                    {
                                        ((GameObject)mSelectedNodes[i]).GetComponent<ConversationEditorNode>().dragging = true;
                                        ((GameObject)mSelectedNodes[i]).GetComponent<ConversationEditorNode>().StartDragFrom = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                                    }
                                }
                                // The pressed node always gets the current pointer as its drag
                                // start, whatever branch ran above.
                                mSelectedObject.GetComponent<ConversationEditorNode>().StartDragFrom = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                            }
                            else if(hit.transform.GetComponent<ConvoEditorPeg>())
                            {
                                // Get peg that was clicked.
                                peg = hit.transform.gameObject;
                                // PegObjectClicked returns false when it made a connection and
                                // true otherwise; true lets this peg start a new drag line below.
                                isPeg = PegObjectClicked(ref peg);
                            }
                        }
                        else ClearHighlights();

                        // DeSelect PEG
                        DeSelectPeg();
                        // A new drag line starts only from a peg that has no Line yet.
                        if (isPeg && peg.transform.GetComponent<ConvoEditorPeg>().Line == null)
                        {
                            mSelectedPeg = peg;

                            // Make Temp Line
                            GameObject tempLine = (GameObject)Instantiate(mLine);
                            tempLine.name = "EditorLine";
                            LineRenderer lineRenderer = tempLine.transform.GetComponent<LineRenderer>();
                            lineRenderer.startColor = Color.white;
                            lineRenderer.endColor = Color.red;
                            tempLine.transform.parent = mSelectedPeg.transform;
                        }

                        ConvoEditorGUIController.ShowClickEditMenu = false;
                    }
                }
                break;
            case MouseButtons.Right:
                {
                    // A right press clears the multi-selection, drops any held peg and closes the
                    // click menu.
                    ClearHighlights();
                    DeSelectPeg();
                    ConvoEditorGUIController.ShowClickEditMenu = false;
                    // Detect Right Click node and lines
                    if (!mSelectedNode)
                    {
                        RaycastHit hit;
                        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                        if (Physics.Raycast(ray, out hit, 100.0f))
                        {
                            // Computed before the hit type is checked, so the same parent and
                            // grandparent rule applies here.
                            GameObject nodeAssets = hit.transform.parent.gameObject;
                            GameObject node = nodeAssets.transform.parent.gameObject;
                            // If hit is not a Node but a Line setup mLineHit variable to that Line
                            if (hit.transform.GetComponent<LineRenderer>())
                            {
                                // The segment object is the renderer's parent, and the segment's
                                // parent is the node that owns the line.
                                GameObject lineSegment = hit.transform.GetComponent<LineRenderer>().transform.parent.gameObject;
                                mLineHit = lineSegment.GetComponent<ConversationEditorLineComponent>();

                                // Every renderer of the picked line turns blue to show which line
                                // the delete confirmation refers to.
                                LineRenderer[] lineRenderers = mLineHit.GetComponentsInChildren<LineRenderer>();
                                foreach (LineRenderer lineRenderer in lineRenderers)
                                {
                                    lineRenderer.startColor = Color.blue;
                                    lineRenderer.endColor = Color.blue;
                                }
                                mLineNode = lineSegment.transform.parent.gameObject;
                                mLineIndex = mLineHit.lineNumber;

                                ConvoEditorGUIController.ShowDeleteConfirmation = true;
                            }
                            // Hit is inside bounds of node and not line
                            else if (node.GetComponent<ConversationEditorNode>())
                            {
                                ChangeStartContinue(node.GetComponent<ConversationEditorNode>());
                                mSelectedNode = node;
                                GameObject temp = (GameObject)Instantiate(mHighlight);
                                temp.name = "HighlightEditor";
                                // The highlight is slightly larger and lower: a hit scale of (2,
                                // 1, 2) gives (2.1, 1.1, 2.1), placed 0.1 below in local y.
                                Vector3 scaleOffset = new Vector3(0.1f, 0.1f, 0.1f);
                                Vector3 posOffset = new Vector3(0, 0.1f, 0);
                                temp.transform.parent = nodeAssets.transform;
                                temp.transform.localScale = hit.transform.localScale + scaleOffset;
                                temp.transform.localPosition = hit.transform.localPosition - posOffset;
                            }
                        }
                        // Show Right Click Menu
                        else
                        {
                            // A right press on empty space opens the click menu at the pointer
                            // position.
                            ConvoEditorGUIController.ShowClickEditMenu = true;
                            ConvoEditorGUIController.ClickMousePosition = Input.mousePosition;
                        }
                    }
                }
                break;
            case MouseButtons.Middle:
                {
                }
                break;
        }
        // Any press that reaches this point ends Start or Continue mode.
        nodeTypeSelection = NodeTypeSelection.None;
    }
    #region DragSelect
    /// <summary>
    /// Rebuilds the box selection every frame: clears the list, draws the rectangle from the anchor
    /// to the pointer, then reselects the nodes that a capsule sweep covers.
    /// </summary>
    public void DragSelect()
    {
        foreach (object node in mSelectedNodes)
        {
            ((GameObject)node).GetComponent<ConversationEditorNode>().selected = false;
        }
        mSelectedNodes.Clear();
        // Re-anchors on a new Shift+press, because linesLoaded only handles the very first
        // selection.
        if(restartSelect)
        {
            startMousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            restartSelect = false;
        }
        if (!linesLoaded)
        {
            startMousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);

            // Load Lines
            topLine = (GameObject)Instantiate(ConversationEditor.m_singleton.prefabLineRenderer, startMousePosition, Quaternion.identity);
            topLine.name = "TopLine";

            bottomLine = (GameObject)Instantiate(ConversationEditor.m_singleton.prefabLineRenderer, startMousePosition, Quaternion.identity);
            bottomLine.name = "BottomLine";

            leftLine = (GameObject)Instantiate(ConversationEditor.m_singleton.prefabLineRenderer, startMousePosition, Quaternion.identity);
            leftLine.name = "LeftLine";

            rightLine = (GameObject)Instantiate(ConversationEditor.m_singleton.prefabLineRenderer, startMousePosition, Quaternion.identity);
            rightLine.name = "RightLane";

            linesLoaded = true;
        }
        // Mouse world position
        Vector3 mouseWorldPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

        // Top and left sides start at the anchor, bottom runs at the pointer's y and right at the
        // pointer's x, all at z = 0.
        topLine.GetComponent<LineRenderer>().SetPosition(0, new Vector3(startMousePosition.x, startMousePosition.y, 0));
        topLine.GetComponent<LineRenderer>().SetPosition(1, new Vector3(mouseWorldPos.x, startMousePosition.y, 0));
        bottomLine.GetComponent<LineRenderer>().SetPosition(0, new Vector3(startMousePosition.x, mouseWorldPos.y, 0));
        bottomLine.GetComponent<LineRenderer>().SetPosition(1, new Vector3(mouseWorldPos.x, mouseWorldPos.y, 0));
        leftLine.GetComponent<LineRenderer>().SetPosition(0, new Vector3(startMousePosition.x, startMousePosition.y, 0));
        leftLine.GetComponent<LineRenderer>().SetPosition(1, new Vector3(startMousePosition.x, mouseWorldPos.y, 0));
        rightLine.GetComponent<LineRenderer>().SetPosition(0, new Vector3(mouseWorldPos.x, mouseWorldPos.y, 0));
        rightLine.GetComponent<LineRenderer>().SetPosition(1, new Vector3(mouseWorldPos.x, startMousePosition.y, 0));

        // Extend line if drag left
        float sign = 1;
        // The sweep direction points from the anchor toward the pointer horizontally.
        if(startMousePosition.x > mouseWorldPos.x) sign = -1;

        // Select Nodes Starting botom left to top right
        Vector3 draw2Start, draw2End;
        // Both branches give a vertical segment at the anchor's x running from the lower y up to
        // the higher y.
        if (startMousePosition.y > mouseWorldPos.y)
        {
            draw2Start = new Vector3(startMousePosition.x, mouseWorldPos.y, 0);
            draw2End = new Vector3(startMousePosition.x, startMousePosition.y, 0);
        }
        // Select nodes starting top left to bottom right
        else
        {
            draw2Start = new Vector3(startMousePosition.x, startMousePosition.y, 0);
            draw2End = new Vector3(startMousePosition.x, mouseWorldPos.y, 0);
        }

        int layerMask = GameManager.GetLayerMask("Development");
        // Example: anchor (2, 5) and pointer (6, 1) give a segment from (2, 1) to (2, 5), radius
        // 0.5, swept 4 units in +x over the rectangle.
        RaycastHit[] hits = Physics.CapsuleCastAll(draw2Start, draw2End, 0.5f, new Vector3(sign, 0, 0), Mathf.Abs(mouseWorldPos.x - startMousePosition.x), layerMask);
        for(int i = 0; i < hits.Length; i++)
        {
            // Only colliders named "Plane" count, and the node root is their grandparent.
            if(hits[i].transform.name == "Plane")
            {
                mSelectedNodes.Add(hits[i].transform.parent.parent.gameObject);
                hits[i].transform.parent.parent.gameObject.GetComponent<ConversationEditorNode>().selected = true;
            }
        }
    }
    /// <summary>
    /// Collapses all four sides to the origin instead of destroying them; does nothing before the
    /// first DragSelect.
    /// </summary>
    public void RemoveSelectionLines()
    {
        if (!linesLoaded) return;
        topLine.GetComponent<LineRenderer>().SetPosition(0, new Vector3(0, 0, 0));
        topLine.GetComponent<LineRenderer>().SetPosition(1, new Vector3(0, 0, 0));
        bottomLine.GetComponent<LineRenderer>().SetPosition(0, new Vector3(0, 0, 0));
        bottomLine.GetComponent<LineRenderer>().SetPosition(1, new Vector3(0, 0, 0));
        rightLine.GetComponent<LineRenderer>().SetPosition(0, new Vector3(0, 0, 0));
        rightLine.GetComponent<LineRenderer>().SetPosition(1, new Vector3(0, 0, 0));
        leftLine.GetComponent<LineRenderer>().SetPosition(0, new Vector3(0, 0, 0));
        leftLine.GetComponent<LineRenderer>().SetPosition(1, new Vector3(0, 0, 0));
    }
    #endregion
    private void MouseUp(MouseButtons mouseButton)
    {
        switch (mouseButton)
        {
            case MouseButtons.Left:
                // Set Double Click
                DoubleClickStart = Time.time;

                mMouseDown = false;
                mSelectedObject = null;

                // Check if moused up on peg to connect peg
                if (!draggingScreen && mSelectedPeg)
                {
                    GameObject peg = null;
                    RaycastHit hit;
                    Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                    if (Physics.Raycast(ray, out hit, 100.0f))
                    {
                        if (hit.transform.GetComponent<ConvoEditorPeg>())
                        {
                            peg = hit.transform.gameObject;
                            // Releasing over the same peg keeps it held with its line following
                            // the cursor, so a later press on another peg can complete the
                            // connection.
                            if (peg == mSelectedPeg) return;

                            // The result is not used, since the peg is deselected either way.
                            PegObjectClicked(ref peg);
                        }
                    }
                    DeSelectPeg();
                }


                break;
            case MouseButtons.Right:
                break;
            case MouseButtons.Middle:
                break;

        }
    }

    // Double Click double clicked
    private void DoubleClick()
    {
        RaycastHit hit;
        // No distance limit; when nothing is hit, the hit keeps its default point of zero, which
        // the next check catches.
        Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit);

        // If it hits anywhere then translate.
        if (hit.point == Vector3.zero) return;

        // Moves this controller's own transform to the hit point in x and y, keeping z, in its
        // local axes.
        transform.Translate(new Vector3(hit.point.x - transform.position.x, hit.point.y - transform.position.y, 0));
    }

    /// <summary>
    /// Connects mSelectedPeg and peg when they sit under different parents, one is an InPeg and the
    /// other an OutPeg, and the OutPeg has no Line; ConnectNodes always gets the OutPeg first and
    /// the OutPeg's Index. Example: held OutPeg index 2 on node A and clicked InPeg on node B gives
    /// ConnectNodes(out, in, 2) and returns false.
    /// </summary>
    private bool PegObjectClicked(ref GameObject peg)
    {
        // new peg ClickedA
        if (mSelectedPeg != null && peg.transform.parent != mSelectedPeg.transform.parent)
        {
            if (peg.GetComponent<ConvoEditorPeg>().Type == PegType.InPeg && mSelectedPeg.transform.GetComponent<ConvoEditorPeg>().Type == PegType.OutPeg)
            {
                // That peg has no line
                if (mSelectedPeg.GetComponent<ConvoEditorPeg>().Line == null)
                {
                    ConversationEditor.m_singleton.ConnectNodes(mSelectedPeg, peg, mSelectedPeg.GetComponent<ConvoEditorPeg>().Index);
                    return false;
                }
            }
            else if (peg.GetComponent<ConvoEditorPeg>().Type == PegType.OutPeg && mSelectedPeg.transform.GetComponent<ConvoEditorPeg>().Type == PegType.InPeg)
            {
                // That peg has no line
                if (peg.GetComponent<ConvoEditorPeg>().Line == null)
                {
                    ConversationEditor.m_singleton.ConnectNodes(peg, mSelectedPeg, peg.GetComponent<ConvoEditorPeg>().Index);
                    return false;
                }
            }
        }
        // Also returns true when no peg is held, so the caller starts a line from the clicked peg.
        return true;
    }

    #region Right Click Menu
    /// <summary>
    /// Needs a line right-clicked beforehand, since mLineNode and mLineIndex come only from that
    /// branch of MouseDown.
    /// </summary>
    public static void DeleteLine()
    {
        ConversationEditor.m_singleton.DisconnectNodes(mLineNode.GetComponent<ConversationEditorNode>(), mLineIndex);
    }
    

    #endregion
    // Draw line from selected peg to mouse position
    public void DrawLineToCursor()
    {
        // Looks up the line by name on every call; the end point has z set to 0 so the line stays
        // on the editor plane.
        mSelectedPeg.transform.Find("EditorLine").transform.GetComponent<LineRenderer>().SetPosition(0, mSelectedPeg.transform.position);
        Vector3 mouseWorld = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        mouseWorld.z = 0;
        mSelectedPeg.transform.Find("EditorLine").transform.GetComponent<LineRenderer>().SetPosition(1, mouseWorld);
    }

    public void DeSelectPeg()
    {
        // Destroyed at once rather than at the end of the frame, so Find cannot return this line
        // once a new one is created.
        if (mSelectedPeg != null) DestroyImmediate(mSelectedPeg.transform.Find("EditorLine").gameObject);
        mSelectedPeg = null;
    }
    /// <summary>
    /// Only Start and Continue do anything; any other mode leaves the node unchanged.
    /// </summary>
    public void ChangeStartContinue(ConversationEditorNode node)
    {
        switch (nodeTypeSelection)
        {
            case NodeTypeSelection.Start:
                ConversationEditor.m_singleton.SetStartNode(node.NodeID);
                return;
            case NodeTypeSelection.Continue:
                ConversationEditor.m_singleton.SetContinueNode(node.NodeID);
                return;
        }
    }
    /// <summary>
    /// Created lazily and destroyed by Update when the mode leaves Start and Continue.
    /// </summary>
    private static GameObject StarCursor;
    public void DrawStarCursor()
    {
        Vector3 mouseWorld = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        mouseWorld.z = -5;
        mouseWorld.x -= 0.5f;

        if(StarCursor == null)
        {
            // The prefab is picked only when the cursor object is created: gold for Start, silver
            // for Continue.
            if(nodeTypeSelection == NodeTypeSelection.Start)
                StarCursor = (GameObject)Instantiate(ConversationEditor.m_singleton.prefabGoldStar);
            else
                StarCursor = (GameObject)Instantiate(ConversationEditor.m_singleton.prefabSilverStar);
        }
        StarCursor.transform.localPosition = mouseWorld;
    }

    /// <summary>
    /// Resets every selected node's flag and empties the shared list; used on right-clicks and on
    /// left-clicks over empty space.
    /// </summary>
    public static void ClearHighlights()
    {
        for(int i = 0; i < mSelectedNodes.Count; i++)
        {
            ((GameObject)mSelectedNodes[i]).GetComponent<ConversationEditorNode>().selected = false;
        }
        mSelectedNodes.Clear();
    }
    
    /// <summary>
    /// Each held key adds plus or minus 1 on one axis, opposite keys cancel, and the sum is divided
    /// by 400 each frame: W plus A gives (1, -1, 0) / 400 = (0.0025, -0.0025, 0).
    /// </summary>
    public void KeyboardControls()
    {
        Vector3 temp = new Vector3(0, 0, 0);
        if (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow))
        {
            temp.y -= 1;
        }
        if (Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow))
        {
            temp.y += 1;
        }
        if (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow))
        {
            temp.x += 1;
        }
        if (Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow))
        {
            temp.x -= 1;
        }
        if (temp != new Vector3(0, 0, 0))
        {
            ConvoEditorCamera.Move(temp/400);
        }
    }
    
    
}
