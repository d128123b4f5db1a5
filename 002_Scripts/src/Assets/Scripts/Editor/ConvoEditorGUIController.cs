/*
 * Draws the whole conversation editor interface with Unity's immediate-mode GUI, and edits the
 * selected node by writing straight into the TextMesh children of its GameObject. Start sizes the
 * menu bar and splits QuestObjectives.txt into chapters of objectives. Update fills the name lists
 * once, from enums and from the item and bias managers, and sets DisableMouseInput each frame.
 * OnGUI redraws every pass from a set of Show flags: a flag set by one button or window makes the
 * matching GUI.Window appear on the next pass, and CloseAllWindows clears most of them together.
 * Selection and some flags are shared through static fields with
 * ConversationEditorInputController, and saving, opening and node creation are passed on to
 * ConversationEditor and Conversations.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Meant to run as a single instance. The first instance to run Start takes m_singleton, and any
/// later instance destroys its own GameObject.
/// </summary>
public class ConvoEditorGUIController : MonoBehaviour 
{
    /// <summary>
    /// Set in Start. Both static GetObjectiveSelectedIndex overloads read the parsed objectives
    /// through it, so they can only be called after Start has run and the objectives file has been
    /// parsed.
    /// </summary>
    public static ConvoEditorGUIController m_singleton;
	// Graphical user interface control class for the conversation editor.
	
    public GUISkin mGUISkin;
    /// <summary>
    /// Worked out again on every Update. It is true while the mouse is over the menu bar or while
    /// any of the listed windows or pickers is open, and false otherwise.
    /// </summary>
    public bool DisableMouseInput = false;

    /// <summary>
    /// Drawn by CheckCursor at the mouse position at its own texture width and height, shifted by
    /// pointerCursorOffset.
    /// </summary>
    public Texture PointerCursor;
    /// <summary>
    /// Drawn instead of PointerCursor when CheckCursor picks the Useable state, shifted by
    /// useCursorOffset.
    /// </summary>
    public Texture HandCursor;

    /// <summary>
    /// The two cursor looks CheckCursor can pick between on each GUI pass.
    /// </summary>
    enum EditorCursor
    {
        Pointer,
        Useable
    }

    /// <summary>
    /// Reset to Pointer at the start of every CheckCursor call, so it only keeps the result of the
    /// latest pass.
    /// </summary>
    private EditorCursor currentCursor;

	/// <summary>
	/// Taken once in Start and used for the button positions and the menu bar. Windows that read
	/// Screen.width directly follow resizes; layout built from these two fields does not.
	/// </summary>
	private int ScreenWidth;
	private int ScreenHeight;
	
	/// <summary>
	/// The screen width is split into this many equal slots when the buttons are placed. Only four
	/// buttons are drawn, so the last slot stays empty.
	/// </summary>
	private int NumberOfButtons;
	private int ButtonWidth;
	
	/// <summary>
	/// Button1x centres a button in the first slot, and each later x is one slot width further
	/// right. For a width of 1000: 1000/5 = 200, (200-125)/2 = 37 with integer division, then 237,
	/// 437 and 637.
	/// </summary>
	private int Button1x;
	private int Button2x;
	private int Button3x;
    private int Button4x;

    /// <summary>
    /// Each Show flag decides whether one window or sub-view is drawn on the next OnGUI pass.
    /// Buttons set the flags and CloseAllWindows clears most of them.
    /// </summary>
    private bool ShowNewWindow = false;
	private bool ShowNewConvoWindow = false;
	private bool ShowNewNodeMenu = false;
	private bool ShowOpenConvoWindow = false;
	private bool ShowSaveWindow = false;
	private bool ShowOverwriteConfirmation = false;
    /// <summary>
    /// Turned on by OnGUI as soon as the input controller reports a selected node. While it is on,
    /// EditNodeInfo is drawn every pass.
    /// </summary>
    private bool ShowNodeEditor = false;
	/// <summary>
	/// ShowSpeakerMenu, ShowActionMenu, ShowActionNameMenu and showActionMenu2 are not separate
	/// windows. They switch the node editor panel into a picker list, and what each one picks
	/// depends on the node type: ShowActionMenu picks the bias for Bias nodes, for example.
	/// </summary>
	private bool ShowSpeakerMenu = false;
	private bool ShowActionMenu = false;
	private bool ShowActionNameMenu = false;
    private bool showActionMenu2 = false;
    /// <summary>
    /// Raised instead of the Open or New window when pDirty shows unsaved changes. OpeningNew
    /// decides which window follows it.
    /// </summary>
    private bool ShowSavePrompt = false;
    private bool ShowConversationTypeMenu = false;
    private bool ShowNewFolderMenu = false;
    private bool ShowDeletePrompt = false;
    /// <summary>
    /// Not cleared by CloseAllWindows. Only the OK button of its window turns it off.
    /// </summary>
    private bool ShowFailsWindow = false;
    /// <summary>
    /// The "Save as script" toggle. CloseAllWindows does not reset it, so it keeps its value
    /// between openings of the save window.
    /// </summary>
    private bool saveAsScript = false;

    /// <summary>
    /// These flags are public static, so code outside this instance can set them. ShowClickEditMenu
    /// shows the edit menu at ClickMousePosition instead of under the Edit button.
    /// </summary>
    public static bool ShowClickEditMenu = false;
    public static bool ShowEditMenu = false;
    public static bool ConversationPlaying = false;
    public static bool ShowInventoryMenu = false;
    /// <summary>
    /// Not cleared by CloseAllWindows. Only the Confirm and Cancel buttons of the delete-line
    /// window clear it.
    /// </summary>
    public static bool ShowDeleteConfirmation = false;
    /// <summary>
    /// Set when New is pressed with unsaved changes, so that SavePromptWindow opens the
    /// new-conversation window afterwards and not the open window.
    /// </summary>
    bool OpeningNew = false;
    
    //Menu styles
    Rect NewWindowRect = new Rect(300, 150, 200, 100);
    /// <summary>
    /// Window rects that are assigned back from the GUI.Window return value keep the position the
    /// user dragged them to. Windows drawn without that assignment go back to their fixed rect on
    /// every pass.
    /// </summary>
    Rect NewConvoWindowRect = new Rect(300, 150, 200, 100);
    Rect SaveWindowRect = new Rect(200, 40, 500, 500);
    Rect OverwriteConfirmationRect = new Rect(200, 200, 400, 150);
    Rect NewNodeWindow = new Rect(300, 150, 200, 200);
    /// <summary>
    /// The node editor panel. Every coordinate inside EditNodeInfo is relative to this 790 by 400
    /// window.
    /// </summary>
    Rect EditNodeWindow = new Rect(5, 40, 790, 400);
    Rect DeleteLineConfirmationWindow = new Rect(200, 200, 500, 150);
    /// <summary>
    /// NoteRect, NoteInfoRect, LabelRect and LabelInfoRect are shared by every node type, so Note
    /// always sits low in the panel and Label at the top.
    /// </summary>
    Rect NoteRect = new Rect(20, 290, 70, 25);
    Rect NoteInfoRect = new Rect(90, 290, 500, 75);
    Rect LabelRect = new Rect(20, 20, 70, 25);
    Rect LabelInfoRect = new Rect(90, 20, 500, 25);
    Rect FailsRect = new Rect(250, 250, 300, 150);
    /// <summary>
    /// The draggable file list window, drawn with window id 1 next to the directory window, which
    /// uses id 0.
    /// </summary>
    Rect OpenConvoWindowRect = new Rect(400, 50, 350, 500);
    /// <summary>
    /// The visible part of the scrolling file list, inside the file window.
    /// </summary>
    Rect OpenConvoScrollRect = new Rect(10, 25, 280, 265);
    /// <summary>
    /// The scrolled content area. OpenConvoWindow resizes it on every pass to fit the longest file
    /// name and the number of files.
    /// </summary>
    Rect OpenConvoTotalArea = new Rect(0, 0, 275, 600);
    /// <summary>
    /// The full-width strip 35 pixels tall across the top. It is built in Start from the
    /// ScreenWidth captured there.
    /// </summary>
    private Rect MenuBarRect;
    private Rect SavePromptWindowRect = new Rect(200, 200, 425, 150);

    private Vector2 scrollViewVector = Vector2.zero;
    /// <summary>
    /// One scroll position shared by every picker list and by the inventory list, so switching from
    /// one picker to another keeps the previous scroll offset.
    /// </summary>
    private Vector2 nameScrollView = Vector2.zero;
    /// <summary>
    /// Scroll position of the objective list in the Quest and Status CheckObjective panels.
    /// </summary>
    private Vector2 objectivesScrollView = Vector2.zero;

    /// <summary>
    /// The raw lines of QuestObjectives.txt, including the "end" line and the count lines after it.
    /// It stays null when the file is missing or empty, and then the Quest and Status panels show a
    /// free text field instead of chapter lists.
    /// </summary>
    private string[] objectives;
    /// <summary>
    /// Starts as five empty slots. Start replaces it with one array of objective lines per chapter
    /// when the file is parsed.
    /// </summary>
    private string[][] chapterObjectives = new string[5][];
    private int[] chapterSizes;
    /// <summary>
    /// Labels for the chapter selection grid, such as "Chapter 1" and "Chapter 2", one per entry of
    /// chapterSizes.
    /// </summary>
    private string[] chapterNameArray;
    private string NewConvoName = "Enter A Name";
    /// <summary>
    /// Labels shown in the Add New Node list. NewNode maps each index to a node type by position,
    /// so the order here must match the order of branches there. It is filled only when a
    /// conversation is opened or its type is chosen.
    /// </summary>
    private string[] NodeTypes;
    /// <summary>
    /// Speaker choices offered to Dialogue, Data and Choice nodes in cutscene conversations.
    /// NewCharacterSelection indexes this array.
    /// </summary>
    string[] CharacterNames = new string[] {    "ANNA",
                                                "CRYSTAL",
                                                "DEIRDRE",
                                                "GEOFFREY",
                                                "JAMAL",
                                                "LUCAS",
                                                "NICHOLAS",
                                                "RK",
                                                "SHEILA",
												"SHANIA",
												"STACE",
                                                "TODD",
												"TYRONE",
                                                "TUTOR",
                                                "GenericMaleNPC",
                                                "GenericMaleNPC2",
                                                "FRANKLIN"};
	/// <summary>
	/// Item names, filled once in Update from ItemManager. They are used by the item pickers, the
	/// inventory editor and Boss nodes.
	/// </summary>
	string[] ItemNames;
    /// <summary>
    /// Both bias arrays are filled once in Update after BiasManager reports it has loaded, and they
    /// stay null until then.
    /// </summary>
    string[] m_biasExampleNames;
    string[] m_criticalBiasNames;
	/// <summary>
	/// The names of the ItemActions enum values, in Enum.GetValues order.
	/// </summary>
	string[] ItemActionNames;
	/// <summary>
	/// The ObjectiveState names without "None". Chosen in the Status CheckObjective state picker.
	/// </summary>
	string[] ObjectiveStateNames;
	/// <summary>
	/// The StatusActions names. EditNodeInfo switches on the chosen string, so the case labels
	/// there must match these enum names exactly.
	/// </summary>
	string[] StatusActionNames;
    string[] ObjectiveActionNames;
    /// <summary>
    /// The ActionAnimation enum names, read in Start and offered in the Animation node picker.
    /// </summary>
    string[] AnimationStrings;
    /// <summary>
    /// Seven labels, where the position of each label equals its value, so the grid index can be
    /// stored directly as the number of fails allowed.
    /// </summary>
    string[] PossibleNumFails = new string[] { "0","1", "2", "3", "4", "5", "6" };
    /// <summary>
    /// The state strings written into a CriticalBiasStatus node's BiasState text.
    /// </summary>
    string[] CriticalBiasStates = new string[] { "Correct", "Incorrect", "Skipped", "NotEncountered" };
    /// <summary>
    /// The two Boss node modes. The Boss panel compares the stored text to these in upper case.
    /// </summary>
    string[] BossNodeTypes = new string[] { "ITEM", "BIAS" };
    /// <summary>
    /// The choices written into a BiasEvent node's BiasEventType text.
    /// </summary>
    string[] BiasEventNodeTypes = new string[] { "None", "Start", "End" };

    const int MAXCONVOFILES = 50;
    /// <summary>
    /// Rebuilt on every pass from ConversationEditor's list of openable names, already sorted.
    /// </summary>
    string[] FilesToOpen;
    private string ConversationName = "";
    /// <summary>
    /// Taken when the Save window opens. SaveWindow compares it with the edited name to decide
    /// whether saving over an existing file needs confirmation.
    /// </summary>
    private string OriginalConversationName = "";
    /// <summary>
    /// The name typed in the new-folder mode of the save window. It starts from a placeholder set
    /// by CreateNewWindow.
    /// </summary>
    private string FolderName = "";

    /// <summary>
    /// Index into NodeTypes chosen in the Add New Node window. It is kept between openings.
    /// </summary>
    int NodeSelection = 0;
		/// <summary>
		/// The selected row in the file list. The Open button only appears while it is below the
		/// list length.
		/// </summary>
		int FilesToOpenSel = 0;
    /// <summary>
    /// Several pickers share these selection indices. Where list lengths differ, the code clamps
    /// with Mathf.Min before use so a leftover index cannot point past a shorter list.
    /// </summary>
    int NewCharacterSelection = 0;
    int NewActionSelection = 0;
    int NewItemSelection = 0;
    int NewBiasSelection = 0;
    /// <summary>
    /// Set again on every pass from the Boss node's stored type before the grid is drawn, so it
    /// always reflects the node being edited.
    /// </summary>
    int BossTypeSelection = 0;
    int NewStateSelection = 0;

    /// <summary>
    /// Row counter used to place directory tree buttons 25 pixels apart. It is reset before each
    /// tree is drawn and increased once for each child row.
    /// </summary>
    int mDirCount = 0;

    /// <summary>
    /// One-time guards for the list building in Update. Each block sets its flag first, so it runs
    /// on one frame only.
    /// </summary>
    bool m_itemListInitialized = false;
    bool ActionListInitialized = false;
    bool StateListInitialized = false;
    /// <summary>
    /// Set outside the code shown here. OnGUI adds EditMenuRect's offsets to it and flips its y
    /// axis to place the click menu.
    /// </summary>
    public static Vector3 ClickMousePosition;
    /// <summary>
    /// A copy of the input controller's selection, taken when the node editor opens. Every panel
    /// reads and writes this node until the editor closes.
    /// </summary>
    GameObject mSelectedNode;
    public static Rect ClickEditMenuRect;
    public static Rect EditMenuRect;

    /// <summary>
    /// Subtracted from the GUI mouse position so each cursor texture is drawn shifted by this many
    /// pixels.
    /// </summary>
    private Vector2 pointerCursorOffset = new Vector2(5, 5);
    private Vector2 useCursorOffset = new Vector2(12, 5);
    
	// Use this for initialization
	void Start () 
    {
        // A second instance removes itself and returns before it changes any shared state.
        if (m_singleton != null)
        {
            Destroy(gameObject);
            return;
        }
        m_singleton = this;
        // Screen size is read once here, and all menu bar positions come from it.
        ScreenWidth = Screen.width;
        ScreenHeight = Screen.height;
		
		// Five slots 125 pixels wide. See the Button1x field for a worked example of the
		// positions.
		NumberOfButtons = 5;
		ButtonWidth = 125;
		
		Button1x = ((ScreenWidth / NumberOfButtons)- ButtonWidth) / 2;
		Button2x = ((ScreenWidth / NumberOfButtons)) + Button1x;
		Button3x = ((ScreenWidth / NumberOfButtons)) + Button2x;
        Button4x = ((ScreenWidth / NumberOfButtons)) + Button3x;
        //Find the list of objectives
        EditMenuRect = new Rect(Button1x, 35, ButtonWidth, 150);
        MenuBarRect = new Rect(0, 0, ScreenWidth, 35);
        // The file is read twice: once to test that it is not empty, then again split into lines.
        if (File.Exists("QuestObjectives.txt") && !File.ReadAllText("QuestObjectives.txt").Equals(""))
        {
            objectives = File.ReadAllLines("QuestObjectives.txt");

            int count = 0;
            int index = 0;

            //find the end of the list
            while (objectives[count] != "end")
            {
                count++;
            }

            // Every line after "end" holds one running total, so the number of chapters is the
            // number of lines after it. For the lines A, B, C, end, 2, 3: count is 3, so 6-3-1
            // gives 2 chapters.
            int chapterNumbers = objectives.Length - count - 1;
            chapterSizes = new int[chapterNumbers];
            // The pre-increment skips the "end" line itself. In the example, the totals read are 2
            // and 3.
            while (count < objectives.Length && index < chapterSizes.Length)
            {
                count++;
                // int.Parse needs each line after "end" to be a plain integer. Any other text
                // throws here.
                chapterSizes[index] = int.Parse(objectives[count]);
                index++;
            }

            // count restarts at the first objective line, and from here it walks the objectives in
            // order across all chapters.
            count = 0;
            index = 0;

            chapterObjectives = new string[chapterNumbers][];
            chapterNameArray = new string[chapterNumbers];
            while (index < chapterNumbers)
            {
                // The first chapter's size is its total. Later chapters use the difference from
                // the previous total. With totals 2 and 3, the chapters get 2 and 1 slots.
                if (index == 0)
                {
                    chapterObjectives [index] = new string[chapterSizes [index]];
                } else
                {
                    chapterObjectives[index] = new string[chapterSizes[index] - chapterSizes[index - 1]];
                }
                // The chapter labels are numbered from one.
                chapterNameArray[index] = "Chapter " + (index + 1).ToString();

                int subindex = 0;
                // count carries on from where the previous chapter stopped. In the example,
                // chapter 1 takes A and B, and chapter 2 takes C.
                while (count < chapterSizes[index])
                {
                    chapterObjectives[index][subindex] = objectives[count];
                    subindex++;
                    count++;
                }
                index++;
            }
        }

        // Built from the enum at startup, so adding a member to ActionAnimation adds a new choice
        // in the Animation picker.
        AnimationStrings = System.Enum.GetNames(typeof(ActionAnimation));
	}
	
	
	// Update is called once per frame
	void Update () 
    {
        // Filled on the first Update, not in Start. GetItemCount(true) sizes the array, then
        // GetInventoryItemNames fills it through the ref argument.
        if (!m_itemListInitialized)
        {
            m_itemListInitialized = true;
            int itemCount = ItemManager.GetItemCount(true);
            ItemNames = new string[itemCount];
            ItemManager.GetInventoryItemNames(ref ItemNames);
        }
        // Checked every frame until BiasManager reports it has loaded. Only m_biasExampleNames is
        // tested, so both arrays are loaded together in one go.
        if (BiasManager.m_loaded)
        {
            if (m_biasExampleNames == null)
            {
                m_biasExampleNames = ConversationEditor.m_singleton.LoadBiasExamples();
                m_criticalBiasNames = ConversationEditor.m_singleton.LoadCriticalBiases();
            }
        }
		// The three action lists turn enum values into strings in Enum.GetValues order. Those
		// strings are later written into node text and compared as text.
		if (!ActionListInitialized)
        {
            ActionListInitialized = true;
            // actionCount is reused to size each of the three arrays in turn.
            int actionCount = System.Enum.GetValues(typeof(ItemActions)).Length;
			ItemActionNames = new string[actionCount];
			int n = 0;
			foreach(ItemActions iaction in System.Enum.GetValues(typeof(ItemActions))){
				ItemActionNames[n] = iaction.ToString();
				n++;
			}

            actionCount = System.Enum.GetValues(typeof(QuestActions)).Length;
			ObjectiveActionNames = new string[actionCount];
			n = 0;
			foreach(QuestActions objaction in System.Enum.GetValues(typeof(QuestActions))){
				ObjectiveActionNames[n] = objaction.ToString();
				n++;
			}

            actionCount = System.Enum.GetValues(typeof(StatusActions)).Length;
			StatusActionNames = new string[actionCount];
			n = 0;
			foreach(StatusActions saction in System.Enum.GetValues(typeof(StatusActions))){
				StatusActionNames[n] = saction.ToString();
				n++;
			}
		}
		
		// The array is one shorter than the enum, so exactly one member must be named "None". For
		// an enum with four members including None, three names are kept.
		if (!StateListInitialized){
            StateListInitialized = true; 
            int stateCount = System.Enum.GetValues(typeof(ObjectiveState)).Length;
			ObjectiveStateNames = new string[stateCount - 1];
			int i = 0;
			foreach (ObjectiveState state in System.Enum.GetValues(typeof(ObjectiveState))){
				if (state.ToString() != "None")
                {
					ObjectiveStateNames[i] = state.ToString();
					i++;
				}
			}
		}

        // Falls back to the default folder name when no directory is selected.
        if (Conversations.m_singleton.SelectedDirectoryPath.Length == 0)
        {
            Conversations.m_singleton.SelectedDirectoryPath = "TheConversations";
        }

        // Input.mousePosition has its origin at the bottom left. The y flip turns it into the
        // top-left GUI space used by MenuBarRect. Because the bar spans the whole width, only the
        // flipped y decides the test: the top 35 pixels count as the bar.
        Vector3 mousePos = Input.mousePosition;
        mousePos.x = ScreenWidth - mousePos.x;
        mousePos.y = ScreenHeight - mousePos.y;
        // Hovering the bar is tested first. Failing that, any open editor window also sets the
        // flag, and otherwise it is cleared.
        if (MenuBarRect.Contains(mousePos))
        {
            DisableMouseInput = true;
        } else if (ShowNewConvoWindow 
            || ShowOpenConvoWindow 
            || ShowSaveWindow 
            || ShowNewNodeMenu
            || ShowOverwriteConfirmation
            || ShowActionMenu 
            || ShowActionNameMenu
            || ShowSpeakerMenu
            || ShowNodeEditor
            || ShowInventoryMenu
            || ShowDeleteConfirmation)
        {
            DisableMouseInput = true;
        } else
        {
            DisableMouseInput = false;
        }
    }
	
	void OnGUI()
	{
        // Sets the skin and depth before any control is drawn, so every window this pass uses
        // mGUISkin.
        useGUILayout = true;
        GUI.skin = mGUISkin;
        GUI.depth = 10;
        
        // The cursor texture is drawn first. CheckCursor also changes GUI.depth to 0.
        CheckCursor();

        // Before a conversation is loaded, only the start windows are offered, and the return
        // keeps the menu bar and node editor from being drawn.
        if (!ConversationEditor.mConversationLoaded)
        {
            if (ShowNewWindow)
            {
                // The New window can lead to the name window or to the folder form of the save
                // window, which the following checks draw.
                NewWindowRect = GUI.Window(0, NewWindowRect, CreateNewWindow, "New");
            }
            if (ShowOpenConvoWindow)
            {
                OpenConvos();
            }
		
            if (ShowNewConvoWindow)
            {
                GUI.Window(0, NewConvoWindowRect, CreateNewConvoWindow, "Give it a name");
            }

            if (ShowSaveWindow)
            {
                SaveWindowRect = GUI.Window(0, SaveWindowRect, SaveWindow, "Create New Directory");
            }

            // The main menu shows only while none of the four start windows is open, so closing
            // any of them brings it back.
            if (!ShowOpenConvoWindow && !ShowNewConvoWindow && !ShowNewWindow && !ShowSaveWindow)
            {
                GUI.Window(0, new Rect( Screen.width / 4, Screen.height / 4, Screen.width / 2, Screen.height / 2), MainMenu, "Main Menu");
            }

            return;
        }
        // An empty box behind the four buttons marks the bar area.
        GUI.Box(MenuBarRect, "");
        // Edit toggles its menu: when it is already open, every window is closed. Otherwise every
        // window is closed first and then the menu is opened, so only one menu is shown at a time.
        // Highlights are cleared in either case.
        if (GUI.Button(new Rect( Button1x, 5, ButtonWidth, 25), "Edit"))
		{
            ConversationEditorInputController.ClearHighlights();
            if (ShowEditMenu)
            {
                CloseAllWindows();
            }
            else
            {
                CloseAllWindows();
                ShowEditMenu = !ShowEditMenu;
            }
		}
		
		// Highlights are cleared on every pass while the menu is open, not only when it opens.
		if (ShowEditMenu){
            ConversationEditorInputController.ClearHighlights();
            EditMenuRect = GUI.Window(0, EditMenuRect, CreateEditMenu, "");
		}

        if (ShowClickEditMenu)
        {
            // Rebuilt on every pass, so the click menu cannot be dragged away. The y is flipped
            // from screen space to GUI space: with a height of 600, a click y of 100 and
            // EditMenuRect.y of 35, the top is 600-(100+35) = 465.
            ClickEditMenuRect = new Rect(ClickMousePosition.x + EditMenuRect.x, ScreenHeight - (ClickMousePosition.y + EditMenuRect.y), EditMenuRect.width, EditMenuRect.height);
            ClickEditMenuRect = GUI.Window(0, ClickEditMenuRect, CreateEditMenu, "");
        }

        if (ShowConversationTypeMenu)
        {
            // Drawn at a fixed quarter-screen rect each pass. Its buttons set NodeTypes along with
            // the conversation type.
            GUI.Window(0, new Rect(Screen.width / 4, Screen.height / 4, Screen.width / 2, Screen.height / 2), ChangeConversationType, "Choose a conversation type");
        }

		// Opening the Save window copies the current conversation name into both the editable name
		// and OriginalConversationName, so a later rename can be detected.
		if (GUI.Button(new Rect( Button2x, 5, ButtonWidth, 25), "Save"))
		{
            ConversationEditorInputController.ClearHighlights();
            if (ShowSaveWindow)
            {
                CloseAllWindows();
            }
            else
            {
                CloseAllWindows();
                ConversationName = ConversationEditor.m_singleton.GetConversationName();
                ShowSaveWindow = !ShowSaveWindow;
                OriginalConversationName = ConversationName;
            }
        }
		
		if (ShowSaveWindow){
            // One SaveWindow function serves both modes; only the title changes here, and
            // ShowNewFolderMenu picks the content.
            if (ShowNewFolderMenu)
            {
                SaveWindowRect = GUI.Window(0, SaveWindowRect, SaveWindow, "Create New Directory");
            }
            else
            {
                SaveWindowRect = GUI.Window(0, SaveWindowRect, SaveWindow, "Save Conversation");
            }
		}
		
		if (GUI.Button(new Rect( Button3x, 5, ButtonWidth, 25), "Open")){
            ConversationEditorInputController.ClearHighlights();
            // The list of conversations is refreshed before the open window is toggled, so it
            // reflects files saved since the last refresh.
            ConversationEditor.m_singleton.RefreshConversations();
            if (ShowOpenConvoWindow)
            {
                CloseAllWindows();
            }
            else 
            {
                CloseAllWindows();
                // With unsaved changes, the save prompt appears instead. Otherwise the open window
                // shows and every known item is taken out of the inventory, so the next
                // conversation starts with an empty inventory.
                if (!ConversationEditor.m_singleton.pDirty)
                {
                    ShowOpenConvoWindow = !ShowOpenConvoWindow;
                    // ItemNames must already have been filled by Update, which has happened once
                    // any frame has passed.
                    foreach (string name in ItemNames)
                    {
                        InventoryManager.m_singleton.RemoveFromInventory(name);
                    }
                }
                else
                {
                    ShowSavePrompt = true;
                }
            }
		}
		
		if (ShowOpenConvoWindow){
			OpenConvos();
		}
		
		if (GUI.Button(new Rect( Button4x, 5, ButtonWidth, 25), "New"))
		{
            ConversationEditorInputController.ClearHighlights();
            // Unlike the other buttons, New does nothing while its window is open. It only opens
            // the window and never closes it.
            if (!ShowNewWindow)
            {
                CloseAllWindows();
                // OpeningNew tells SavePromptWindow to continue to the new-conversation window
                // instead of the open window.
                if (ConversationEditor.m_singleton.pDirty)
                {
                    ShowSavePrompt = true;
                    OpeningNew = true;
                }
                else
                {
                    ShowNewWindow = !ShowNewWindow;
                }
            }
		}
        if (ShowSavePrompt)
		{
            SavePromptWindowRect = GUI.Window(0, SavePromptWindowRect, SavePromptWindow, "Warning");
		}
		if (ShowNewWindow){
			NewWindowRect = GUI.Window(0, NewWindowRect, CreateNewWindow, "New");
		}
		if (ShowNewConvoWindow)
		{
			NewConvoWindowRect = GUI.Window(0, NewConvoWindowRect, CreateNewConvoWindow, "New Conversation");
		}

        // The node editor opens itself as soon as the input controller reports a selection. The
        // node is copied into mSelectedNode once, when the editor opens.
        if (ConversationEditorInputController.mSelectedNode != null && !ShowNodeEditor)
        {
            mSelectedNode = ConversationEditorInputController.mSelectedNode;
            ShowNodeEditor = true;
        }

        if (ShowNodeEditor)
		{
			EditNodeWindow = GUI.Window(0, EditNodeWindow, EditNodeInfo, "Edit Node");
		}
        if (ShowOverwriteConfirmation)
        {
            OverwriteConfirmationRect = GUI.Window(0, OverwriteConfirmationRect, OverwriteConfirmation, "Overwrite!");	
        }
		if (ShowNewNodeMenu)
		{
			// 25 pixels per node type plus 50 for the title bar and the OK button. With 13 types
			// the window is 375 tall, with 7 it is 225.
			NewNodeWindow.height = NodeTypes.Length * 25 + 50;			
			NewNodeWindow = GUI.Window(0, NewNodeWindow, NewNode, "Add New Node");
		}
        if (ShowInventoryMenu)
        {
            // Rebuilt at a fixed rect each pass, so the inventory editor cannot be dragged.
            GUI.Window(0, new Rect(0, Screen.height / 2 - 200, 300, 200), InventoryEditor, "Inventory Editor");
        }
        if (ShowDeleteConfirmation)
        {
            DeleteLineConfirmationWindow = GUI.Window(0, DeleteLineConfirmationWindow, DeleteLineConfirmation, "Delete Line");
        }

        // Whenever the speaker picker is closed, its selection goes back to the first name, so
        // reopening starts at the top of the list.
        if (!ShowSpeakerMenu)
        {
            NewCharacterSelection = 0;
        }

        if (ShowDeletePrompt)
        {
            // Drawn at a fixed position near the top centre, 300 pixels wide.
            GUI.Window(0, new Rect(Screen.width / 2 - 150, 50, 300, 200), DeleteNode, "Delete Node Confirmation");
        }
        if(ShowFailsWindow)
        {
            FailsRect = GUI.Window(0, FailsRect, EditNumberFailsWindow, "Edit The Number Of Fails For A Boss Battle");
        }
	}

    /// <summary>
    /// Clears every window and picker flag except ShowFailsWindow and ShowDeleteConfirmation. It
    /// also leaves saveAsScript, OpeningNew and the selections unchanged.
    /// </summary>
    private void CloseAllWindows()
    {
        ShowSavePrompt = false;
        ShowEditMenu = false;
        ShowNewConvoWindow = false;
        ShowOpenConvoWindow = false;
        ShowSaveWindow = false;
        ShowSpeakerMenu = false;
        ShowNodeEditor = false;
        ShowActionNameMenu = false;
        ShowActionMenu = false;
        showActionMenu2 = false;
        ShowOverwriteConfirmation = false;
        ShowNewNodeMenu = false;
        ShowInventoryMenu = false;
        ShowClickEditMenu = false;
        ShowConversationTypeMenu = false;
        ShowNewFolderMenu = false;
        ShowDeletePrompt = false;
        ShowNewWindow = false;
    }

    /// <summary>
    /// The buttons are centred in a window half the screen wide. For a width of 1000, the window is
    /// 500 wide and a button x of 150 puts its centre at 250.
    /// </summary>
    private void MainMenu(int WindowID)
    {
        if(GUI.Button(new Rect(Screen.width / 4 - 100, Screen.height / 4 - 50, 200, 50), "Open"))
        {
            ShowOpenConvoWindow = true;
            // Refreshing here fills the list the open window will show.
            ConversationEditor.m_singleton.RefreshConversations();
        }
        if (GUI.Button(new Rect(Screen.width / 4 - 100, Screen.height / 4, 200, 50), "New"))
        {
            ShowNewWindow = true;
        }

    }

    private void OpenConvos()
    {
        // The directory tree uses a fixed rect. Only the file list window keeps its dragged
        // position.
        GUI.Window(0, new Rect(5, 50, 350, 500), OpenDirectoryWindow, "Choose A Directory");
        OpenConvoWindowRect = GUI.Window(1, OpenConvoWindowRect, OpenConvoWindow, "Choose A File To Open");
    }

    private void OpenConvoWindow(int WindowID)
    {
        // FileNames refers to ConversationEditor's own list, so Sort reorders that shared list in
        // place.
        List<string> FileNames = ConversationEditor.m_singleton.mOpenableConversationNames;
        FileNames.Sort();
        FilesToOpen = new string[FileNames.Count];
        int longestString = 0;
        for(int i = 0; i < FileNames.Count; i++)
        {
            if (FileNames[i].Length > longestString)
            {
                longestString = FileNames[i].Length;
            }
            FilesToOpen[i] = FileNames[i];
        }

        // The width allows about 8 pixels per character of the longest name, and the height 25 per
        // file. For 12 files whose longest name is 20 characters, the area is 160 by 300.
        OpenConvoTotalArea.width = longestString * 8;
        OpenConvoTotalArea.height = FilesToOpen.Length * 25;

        scrollViewVector = GUI.BeginScrollView(OpenConvoScrollRect, scrollViewVector, OpenConvoTotalArea);
        FilesToOpenSel = GUI.SelectionGrid(OpenConvoTotalArea, FilesToOpenSel, FilesToOpen, 1);
        GUI.EndScrollView();
        // The Open button appears only while the selected row is inside the current list, for
        // example after a directory with fewer files is chosen.
        if (FilesToOpen.Length >= 0 && FilesToOpen.Length > FilesToOpenSel)
        {
            if (GUI.Button(new Rect(125, 295, 50, 25), "Open"))
            {
                // Calls OpenConversation on the ConversationEditor component of this same
                // GameObject, then closes the windows so the loaded conversation shows.
                gameObject.GetComponent<ConversationEditor>().OpenConversation(FilesToOpen[FilesToOpenSel]);
                CloseAllWindows();
                // Cutscenes offer only the first seven node types. Other conversations get all
                // thirteen, and the order matches the index branches in NewNode.
                if (ConversationEditor.convoType == ConversationType.Cutscene)
                {
                    NodeTypes = new string[7];
                    NodeTypes[0] = "Dialogue";
                    NodeTypes[1] = "Item";
                    NodeTypes[2] = "Quest";
                    NodeTypes[3] = "Animation";
                    NodeTypes[4] = "Status";
                    NodeTypes[5] = "Choice";
                    NodeTypes[6] = "Bias";
                }
                else
                {
                    NodeTypes = new string[13];
                    NodeTypes[0] = "Dialogue";
                    NodeTypes[1] = "Item";
                    NodeTypes[2] = "Quest";
                    NodeTypes[3] = "Animation";
                    NodeTypes[4] = "Status";
                    NodeTypes[5] = "Choice";
                    NodeTypes[6] = "Bias";
                    NodeTypes[7] = "Boss";
                    NodeTypes[8] = "Data";
                    NodeTypes[9] = "CriticalBiasState";
                    NodeTypes[10] = "Wolfram";
                    NodeTypes[11] = "CriticalBias";
                    NodeTypes[12] = "BiasEvent";
                }
            }
        }
        // The close button sits 35 pixels in from the right edge of the window's title bar.
        if (GUI.Button(new Rect(OpenConvoWindowRect.width - 35, 2, 30, 15), "X"))
		{
			CloseAllWindows();
		}
    }

    /// <summary>
    /// mDirCount must be zero before each tree draw, so that rows start again at the top of the
    /// window.
    /// </summary>
    private void OpenDirectoryWindow(int WindowID)
    {
        GUI.Box(new Rect(25, 25, 300, 25), Conversations.m_singleton.SelectedDirectoryPath);
        mDirCount = 0;
        OpenDirectory(0, 0);
    }

    /// <summary>
    /// Draws the directory whose ID equals index, then its children one level deeper when it is
    /// expanded. Rows are 25 pixels apart, counted by mDirCount, and indented 20 pixels per level.
    /// </summary>
    void OpenDirectory(int indent, int index)
    {
        for (int i = 0; i < Conversations.m_singleton.ConversationHierarchy.Count; i++)
        {
            // The first entry with a matching ID is drawn, and the break after it stops the
            // search.
            if (Conversations.m_singleton.ConversationHierarchy[i].ID == index)
            {
                if (Conversations.m_singleton.ConversationHierarchy[i].Directories.Count != 0)
                {
                    // The expand button exists only for directories that have children. It shows
                    // "O" when collapsed and "X" when open.
                    string text = "O";
                    if (Conversations.m_singleton.ConversationHierarchy[i].Open)
                    {
                        text = "X";
                    }
                    if (GUI.Button(new Rect(220 + (indent * 20), 62 + (mDirCount * 25), 25, 23), text))
                    {
                        // The entry is read out, toggled and assigned back. If the list holds a
                        // value type, this assignment is what makes the change stay.
                        DirectoryHierarchy temp = Conversations.m_singleton.ConversationHierarchy[i];
                        temp.Open = !temp.Open;
                        Conversations.m_singleton.ConversationHierarchy[i] = temp;
                    }
                }

                // Clicking a name loads that directory's files into the open list. The stored path
                // drops the base folder: in the editor, "Assets/Resources/TheConversations"
                // becomes "TheConversations".
                if (GUI.Button(new Rect(20 + (indent * 20), 60 + (mDirCount * 25), 200, 25), Conversations.m_singleton.ConversationHierarchy[i].Name))
                {
                    Conversations.m_singleton.GetInfoFromDirectory(Conversations.m_singleton.ConversationHierarchy[i].Files);
                    Conversations.m_singleton.SelectedDirectoryPath = Conversations.m_singleton.ConversationHierarchy[i].DirPath.Substring(GetDirName().Length);
                }
                else
                {
                    // Children are drawn only on passes where the name was not clicked, and only
                    // when the directory is open.
                    if (Conversations.m_singleton.ConversationHierarchy[i].Directories.Count > 0 && Conversations.m_singleton.ConversationHierarchy[i].Open)
                    {
                        foreach (KeyValuePair<int, string> dir in Conversations.m_singleton.ConversationHierarchy[i].Directories)
                        {
                            // Each child takes the next row before the recursive call draws it and
                            // its own open children.
                            mDirCount++;
                            OpenDirectory(indent + 1, dir.Key);
                        }
                    }
                }

                break;
            }
        }
    }
	
	void CreateNewWindow(int WindowID)
	{
		// Goes on to the name entry window. The New window closes at the same time.
		if (GUI.Button(new Rect(30, 25, 140, 20), "New Conversation"))
		{
			ShowNewConvoWindow = true;
			ShowNewWindow = false;
		}
        // Reuses the save window in new-folder mode, with a placeholder name in the text field.
        if (GUI.Button(new Rect(30, 50, 140, 20), "New Directory"))
        {
            ShowNewWindow = false;
            ShowSaveWindow = true;
            FolderName = "Name";
            ShowNewFolderMenu = true;
        }

        if (GUI.Button(new Rect(NewWindowRect.width - 35, 2, 30, 15), "X"))
		{
			ShowNewWindow = false;
		}
	}
	
	void CreateNewConvoWindow(int WindowID)
	{
		// The text field edits NewConvoName in place, so a name typed earlier shows again next
		// time.
		NewConvoName = GUI.TextField(new Rect(25,25,150,30), NewConvoName);
		if (GUI.Button(new Rect(75, 75, 50, 20), "Create"))
		{
			// The conversation is created under the typed name, then the type menu opens, which
			// also sets NodeTypes for the Add New Node list.
			ConversationEditor.CreateConversation(NewConvoName);
			ShowNewConvoWindow = false;
            ShowConversationTypeMenu = true;
		}
		
		if (GUI.Button(new Rect(NewConvoWindowRect.width - 35, 2, 30, 15), "X"))
		{
			CloseAllWindows();
		}
	}

    /// <summary>
    /// Six buttons 25 pixels tall fill the 150-pixel EditMenuRect. The same function draws both the
    /// bar dropdown and the click menu.
    /// </summary>
    private void CreateEditMenu(int WindowID)
	{
		if (GUI.Button(new Rect( 0, 0, 125, 25), "Add New Node"))
		{
			ShowNewNodeMenu = true;
			ShowEditMenu = false;
            ShowClickEditMenu = false;
		}
        if (GUI.Button(new Rect(0, 25, 125, 25), "Set Start"))
        {
            // Start and Continue put the input controller into a pending selection mode.
            // CheckCursor shows the hand cursor until that mode returns to None.
            ConversationEditorInputController.nodeTypeSelection = NodeTypeSelection.Start;
            ShowEditMenu = false;
            ShowClickEditMenu = false;
            ConversationEditor.m_singleton.pDirty = true;
        }
        if (GUI.Button(new Rect(0, 50, 125, 25), "Set Continue"))
        {
            ConversationEditorInputController.nodeTypeSelection = NodeTypeSelection.Continue;
            ShowEditMenu = false;
            ShowClickEditMenu = false;
            ConversationEditor.m_singleton.pDirty = true;
        }
        // Leaves ShowClickEditMenu as it is and only hides the bar dropdown before the type menu
        // opens.
        if (GUI.Button(new Rect(0, 75, 125, 25), "Set Convo Type"))
        {
            ShowEditMenu = false;
            ShowConversationTypeMenu = true;
        }
        if (GUI.Button(new Rect(0, 100, 125, 25), "Set Number of Fails"))
        {
            ShowEditMenu = false;
            ShowClickEditMenu = false;
            ShowFailsWindow = true;
        }
        if(GUI.Button(new Rect(0, 125, 125, 25), "Edit Inventory"))
        {
            ShowEditMenu = false;
            ShowClickEditMenu = false;
            ShowInventoryMenu = true;
        }
	}

    private void InventoryEditor(int WindowID)
	{
		GUI.Box(new Rect(5,20,125,25), "Choose Item");
		// The list is 25 pixels per item, scrolled inside a 145-pixel view, and the selection is
		// clamped to the last index.
		nameScrollView = GUI.BeginScrollView(new Rect(5,50,150,145), nameScrollView, new Rect(0,0,130, ItemNames.Length * 25));
		GUI.Box(new Rect(0, 0, 125, ItemNames.Length * 25), "");
		NewItemSelection = GUI.SelectionGrid(new Rect(0, 0, 125, ItemNames.Length * 25), Mathf.Min(NewItemSelection, ItemNames.Length - 1), ItemNames, 1);
		GUI.EndScrollView();

        GUI.Box(new Rect(150, 20, 100, 25), "In Inventory:");
        // The button label is HasItem's result, "True" or "False", and clicking it flips that
        // state for the selected item.
        if (GUI.Button(new Rect(150, 50, 100, 25), InventoryManager.m_singleton.HasItem(ItemNames[NewItemSelection]).ToString()))
        {
            if (InventoryManager.m_singleton.HasItem(ItemNames[NewItemSelection]))
            {
                InventoryManager.m_singleton.RemoveFromInventory(ItemNames[NewItemSelection]);
            }
            else
            {
                InventoryManager.m_singleton.AddToInventory(ItemNames[NewItemSelection]);
            }
        }
        // Give and Take call the inventory directly, whatever the item's current state.
        if (GUI.Button(new Rect(150, 100, 100, 25), "Give Item"))
        {
            InventoryManager.m_singleton.AddToInventory(ItemNames[NewItemSelection]);
        }
        if (GUI.Button(new Rect(150, 125, 100, 25), "Take Item"))
        {
            InventoryManager.m_singleton.RemoveFromInventory(ItemNames[NewItemSelection]);
        }
        if (GUI.Button(new Rect(150, 160, 100, 25), "Close"))
        {
            ShowInventoryMenu = false;
        }
	}

    private void NewNode(int WindowID)
    {
        // A one-column list of NodeTypes, 25 pixels per row, with the OK button placed just under
        // it.
        NodeSelection = GUI.SelectionGrid(new Rect(50,19,100, NodeTypes.Length * 25), NodeSelection, NodeTypes, 1);

        if(GUI.Button(new Rect(62, NodeTypes.Length * 25 + 20, 75, 25), "OK"))
        {
            // Any OK press marks the conversation as changed before the node is created.
            ConversationEditor.m_singleton.pDirty = true;
            // Each index creates the node type listed at that position in NodeTypes. Reordering
            // either list changes which type a label creates.
            if (NodeSelection == 0)
            {
                ConversationEditor.CreateNewConvoEditorNode(ConversationNodeTypes.Dialogue);
            }
            else if (NodeSelection == 1)
            {
                ConversationEditor.CreateNewConvoEditorNode(ConversationNodeTypes.Item);
            }
            else if (NodeSelection == 2)
            {
                ConversationEditor.CreateNewConvoEditorNode(ConversationNodeTypes.Quest); 
            }
            else if (NodeSelection == 3)
            {
                ConversationEditor.CreateNewConvoEditorNode(ConversationNodeTypes.Animation); 
            }
            else if (NodeSelection == 4)
            {
                ConversationEditor.CreateNewConvoEditorNode(ConversationNodeTypes.Status); 
            }
            else if (NodeSelection == 5)
            {
                ConversationEditor.CreateNewConvoEditorNode(ConversationNodeTypes.Choice);
            }
            else if (NodeSelection == 6)
            {
                ConversationEditor.CreateNewConvoEditorNode(ConversationNodeTypes.Bias);
            }
            else if (NodeSelection == 7)
            {
                ConversationEditor.CreateNewConvoEditorNode(ConversationNodeTypes.Boss);
            }
            else if (NodeSelection == 8)
            {
                ConversationEditor.CreateNewConvoEditorNode(ConversationNodeTypes.Data);
            }
            else if (NodeSelection == 9)
            {
                ConversationEditor.CreateNewConvoEditorNode(ConversationNodeTypes.CriticalBiasStatus);
            }
            else if (NodeSelection == 11)
            {
                ConversationEditor.CreateNewConvoEditorNode(ConversationNodeTypes.CriticalBias);
            }
            else if (NodeSelection == 12)
            {
                ConversationEditor.CreateNewConvoEditorNode(ConversationNodeTypes.BiasEvent);
            }
            // All windows close after OK, so the editor returns to the graph view.
            CloseAllWindows();
        }
        if (GUI.Button(new Rect(NewConvoWindowRect.width - 35, 2, 30, 15), "X"))
        {
            CloseAllWindows();
        }
    }

    private void DeleteNode(int WindowID)
    {
        GUI.Box(new Rect(0, 25, 300, 25), "Are you sure you want to delete selected node?");
        if (GUI.Button(new Rect(20, 100, 100, 25), "Confirm"))
        {
            // The input controller's selection is cleared before the delete, so the node editor
            // does not reopen on the next pass for the deleted node.
            ConversationEditorInputController.mSelectedNode = null;
            ConversationEditor.m_singleton.DeleteConvoEditorNode(mSelectedNode.GetComponent<ConversationEditorNode>());
            CloseAllWindows();
        }
        if (GUI.Button(new Rect(180, 100, 100, 25), "Cancel"))
        {
            CloseAllWindows();
            // Cancel closes the prompt and reopens the Edit menu, not the node editor.
            ShowEditMenu = true;
        }
    }

    /// <summary>
    /// Draws the panel for mSelectedNode's type on every GUI pass. Fields are read from and written
    /// straight back to the node's named children and components, so edits take effect as they are
    /// typed.
    /// </summary>
    private void EditNodeInfo(int WindowID)
    {
        ConversationNodeTypes type = mSelectedNode.GetComponent<ConversationEditorNode>().type;
        // The conversation is marked changed on every pass while the editor is open, even when
        // nothing is edited.
        ConversationEditor.m_singleton.pDirty = true;
        // Close removes the node's highlight child, found as PlaneParent then HighlightEditor, and
        // clears the selection. The return stops the rest of the panel from drawing on this pass.
        if (GUI.Button(new Rect(465, 370, 125, 25), "Close"))
        {
            CloseAllWindows();
            DestroyImmediate(mSelectedNode.transform.Find("PlaneParent").gameObject.transform.Find("HighlightEditor").gameObject);
            ConversationEditorInputController.mSelectedNode = null;
            return;
        }

        // Delete hands over to the confirmation prompt, which does the actual deletion.
        if (GUI.Button(new Rect(10, 370, 125, 25), "Delete"))
        {
            CloseAllWindows();
            ShowDeletePrompt = true;
            return;
        }

        // Keeps the speaker index inside CharacterNames before any branch reads it.
        if (NewCharacterSelection >= CharacterNames.Length)
        {
            NewCharacterSelection = 0;
        }
        switch (type)
        {
            case ConversationNodeTypes.Dialogue:
                GUI.Box(new Rect(20, 50, 70, 25), "Speaker:");
                // While the picker is closed, the speaker button shows the current speaker and
                // opens the picker.
                if (!ShowSpeakerMenu)
                {
                    if (GUI.Button(new Rect(90, 50, 300, 25), mSelectedNode.transform.Find("Speaker").gameObject.GetComponent<TextMesh>().text))
                    {
                        CloseAllWindows();
                        ShowSpeakerMenu = !ShowSpeakerMenu;
                    }
                }
                if (ShowSpeakerMenu)
                {
                    GUI.Box(new Rect(250, 20, 300, 25), "Choose Speaker");
                    // Cutscenes choose from CharacterNames. Other conversations only offer two
                    // fixed labels.
                    if (ConversationEditor.convoType == ConversationType.Cutscene)
                    {
                        nameScrollView = GUI.BeginScrollView(new Rect(250, 80, 400, 145), nameScrollView, new Rect(0, 0, 300, CharacterNames.Length * 25));
                        GUI.Box(new Rect(0, 0, 125, CharacterNames.Length * 25), "");
                        NewCharacterSelection = GUI.SelectionGrid(new Rect(0, 0, 300, CharacterNames.Length * 25), NewCharacterSelection, CharacterNames, 1);
                        GUI.EndScrollView();

                        // The Speaker text is overwritten on every pass while the picker is open,
                        // so opening it already writes the highlighted name, the first name after
                        // a reset.
                        mSelectedNode.transform.Find("Speaker").gameObject.GetComponent<TextMesh>().text = CharacterNames[NewCharacterSelection];
                        if (GUI.Button(new Rect(90, 50, 300, 25), "Back"))
                        {
                            mSelectedNode.transform.Find("Speaker").gameObject.GetComponent<TextMesh>().text = CharacterNames[NewCharacterSelection];
                            ShowSpeakerMenu = false;
                        }
                    }
                    else
                    {
                        if (GUI.Button(new Rect(20, 80, 300, 25), "NOT JAMAL"))
                        {
                            mSelectedNode.transform.Find("Speaker").gameObject.GetComponent<TextMesh>().text = "NOT JAMAL";
                            ShowSpeakerMenu = false;
                        }

                        if (GUI.Button(new Rect(320, 80, 300, 25), "JAMAL"))
                        {
                            mSelectedNode.transform.Find("Speaker").gameObject.GetComponent<TextMesh>().text = "JAMAL";
                            ShowSpeakerMenu = false;
                        }
                    }
                }
                else
                {
                    GUI.Box(new Rect(20, 80, 80, 25), "Rich Text:");
                    // The toggle changes richText on the skin's textField style, which affects
                    // every text field drawn with this skin.
                    GUI.skin.textField.richText = GUI.Toggle(new Rect(110, 80, 80, 30), GUI.skin.textField.richText, "");
                    GUI.Box(new Rect(20, 110, 70, 25), "Dialogue:");
                    // The text field is limited to 512 characters and writes into the node's
                    // Dialogue TextMesh each pass.
                    mSelectedNode.transform.Find("Dialogue").gameObject.GetComponent<TextMesh>().text = GUI.TextField(new Rect(90, 110, 500, 160), mSelectedNode.transform.Find("Dialogue").gameObject.GetComponent<TextMesh>().text, 512);
                    GUI.Box(NoteRect, "Note:");
                    mSelectedNode.GetComponent<ConversationEditorNode>().Note = GUI.TextField(NoteInfoRect, mSelectedNode.GetComponent<ConversationEditorNode>().Note);
                    GUI.Box(LabelRect, "Label:");
                    mSelectedNode.transform.Find("NodeType").transform.Find("Label").gameObject.GetComponent<TextMesh>().text = GUI.TextField(LabelInfoRect, mSelectedNode.transform.Find("NodeType").transform.Find("Label").gameObject.GetComponent<TextMesh>().text);
                    // UpdateScale runs after the text has been edited, so the node's size follows
                    // the new text.
                    mSelectedNode.GetComponent<DialogueEditorNode>().UpdateScale();
                }
                break;
            // Data nodes share the Dialogue speaker logic, but keep a key and a question instead
            // of a line of dialogue.
            case ConversationNodeTypes.Data:
                GUI.Box(new Rect(20, 50, 70, 25), "Speaker:");
                if (!ShowSpeakerMenu)
                {
                    if (GUI.Button(new Rect(90, 50, 300, 25), mSelectedNode.transform.Find("Speaker").gameObject.GetComponent<TextMesh>().text))
                    {
                        if (ShowSpeakerMenu)
                        {
                            CloseAllWindows();
                        }
                        else
                        {
                            CloseAllWindows();
                            ShowSpeakerMenu = !ShowSpeakerMenu;
                        }
                    }
                }
                if (ShowSpeakerMenu)
                {
                    GUI.Box(new Rect(250, 20, 300, 25), "Choose Speaker");
                    if (ConversationEditor.convoType == ConversationType.Cutscene)
                    {
                        nameScrollView = GUI.BeginScrollView(new Rect(250, 80, 400, 145), nameScrollView, new Rect(0, 0, 300, CharacterNames.Length * 25));
                        GUI.Box(new Rect(0, 0, 125, CharacterNames.Length * 25), "");
                        NewCharacterSelection = GUI.SelectionGrid(new Rect(0, 0, 300, CharacterNames.Length * 25), NewCharacterSelection, CharacterNames, 1);
                        GUI.EndScrollView();

                        mSelectedNode.transform.Find("Speaker").gameObject.GetComponent<TextMesh>().text = CharacterNames[NewCharacterSelection];
                        if (GUI.Button(new Rect(90, 50, 300, 25), "Back"))
                        {
                            mSelectedNode.transform.Find("Speaker").gameObject.GetComponent<TextMesh>().text = CharacterNames[NewCharacterSelection];
                            ShowSpeakerMenu = false;
                        }
                    }
                    else
                    {
                        if (GUI.Button(new Rect(20, 80, 300, 25), "NOT JAMAL"))
                        {
                            mSelectedNode.transform.Find("Speaker").gameObject.GetComponent<TextMesh>().text = "NOT JAMAL";
                            ShowSpeakerMenu = false;
                        }

                        if (GUI.Button(new Rect(320, 80, 300, 25), "JAMAL"))
                        {
                            mSelectedNode.transform.Find("Speaker").gameObject.GetComponent<TextMesh>().text = "JAMAL";
                            ShowSpeakerMenu = false;
                        }
                    }
                }
                else
                {
                    GUI.Box(new Rect(20, 80, 70, 25), "Key:");
                    // The Key field edits the node's Title child, limited to 512 characters.
                    mSelectedNode.transform.Find("Title").gameObject.GetComponent<TextMesh>().text = GUI.TextField(new Rect(90, 80, 500, 25), mSelectedNode.transform.Find("Title").gameObject.GetComponent<TextMesh>().text, 512);
                    GUI.Box(new Rect(20, 110, 70, 25), "Question:");
                    mSelectedNode.transform.Find("Question").gameObject.GetComponent<TextMesh>().text = GUI.TextField(new Rect(90, 110, 500, 25), mSelectedNode.transform.Find("Question").gameObject.GetComponent<TextMesh>().text, 512);
                    GUI.Box(NoteRect, "Note:");
                    mSelectedNode.GetComponent<ConversationEditorNode>().Note = GUI.TextField(NoteInfoRect, mSelectedNode.GetComponent<ConversationEditorNode>().Note);
                    GUI.Box(LabelRect, "Label:");
                    mSelectedNode.transform.Find("NodeType").transform.Find("Label").gameObject.GetComponent<TextMesh>().text = GUI.TextField(LabelInfoRect, mSelectedNode.transform.Find("NodeType").transform.Find("Label").gameObject.GetComponent<TextMesh>().text);
                    mSelectedNode.GetComponent<DataEditorNode>().UpdateScale();
                }
                break;
            case ConversationNodeTypes.Choice:
                GUI.Box(new Rect(20, 50, 70, 25), "Speaker:");
                if (!ShowSpeakerMenu)
                {
                    if (GUI.Button(new Rect(90, 50, 300, 25), mSelectedNode.transform.Find("Speaker").gameObject.GetComponent<TextMesh>().text))
                    {
                        if (ShowSpeakerMenu)
                        {
                            CloseAllWindows();
                        }
                        else
                        {
                            CloseAllWindows();
                            ShowSpeakerMenu = !ShowSpeakerMenu;
                        }
                    }
                }
                if (ShowSpeakerMenu)
                {
                    GUI.Box(new Rect(250, 20, 300, 25), "Choose Speaker");
                    if (ConversationEditor.convoType == ConversationType.Cutscene)
                    {
                        nameScrollView = GUI.BeginScrollView(new Rect(250, 80, 400, 145), nameScrollView, new Rect(0, 0, 300, CharacterNames.Length * 25));
                        GUI.Box(new Rect(0, 0, 125, CharacterNames.Length * 25), "");
                        NewCharacterSelection = GUI.SelectionGrid(new Rect(0, 0, 300, CharacterNames.Length * 25), NewCharacterSelection, CharacterNames, 1);
                        GUI.EndScrollView();

                        mSelectedNode.transform.Find("Speaker").gameObject.GetComponent<TextMesh>().text = CharacterNames[NewCharacterSelection];
                        if (GUI.Button(new Rect(90, 50, 300, 25), "Back"))
                        {
                            mSelectedNode.transform.Find("Speaker").gameObject.GetComponent<TextMesh>().text = CharacterNames[NewCharacterSelection];
                            ShowSpeakerMenu = false;
                        }
                    }
                    else
                    {
                        if (GUI.Button(new Rect(20, 80, 300, 25), "NOT JAMAL"))
                        {
                            mSelectedNode.transform.Find("Speaker").gameObject.GetComponent<TextMesh>().text = "NOT JAMAL";
                            ShowSpeakerMenu = false;
                        }

                        if (GUI.Button(new Rect(320, 80, 300, 25), "JAMAL"))
                        {
                            mSelectedNode.transform.Find("Speaker").gameObject.GetComponent<TextMesh>().text = "JAMAL";
                            ShowSpeakerMenu = false;
                        }
                    }
                }
                else
                {
                    GUI.Box(new Rect(20, 80, 80, 25), "Rich Text:");
                    GUI.skin.textField.richText = GUI.Toggle(new Rect(110, 80, 80, 30), GUI.skin.textField.richText, "");
                    // i counts the choice rows drawn. Rows are 30 pixels apart from y 120, and the
                    // Add and Remove buttons use the row after the last one.
                    int i = 0;
                    foreach (GameObject go in mSelectedNode.GetComponent<ChoiceEditorNode>().choiceObjects)
                    {
                        GUI.Box(new Rect(20, 120+ (i * 30), 70, 25), "Choice " + go.transform.Find("ChoiceNumber").GetComponent<TextMesh>().text);
                        go.GetComponent<TextMesh>().text = GUI.TextField(new Rect(90, 120 + (i * 30), 500, 25), go.GetComponent<TextMesh>().text, 512);
                        ++i;
                    }

                    // At most five choices. With three choices, the rows sit at 120, 150 and 180,
                    // and the buttons at 210.
                    if (i < 5)
                    {
                        if (GUI.Button(new Rect(90, 120 + (i * 30), 125, 25), "AddChoice"))
                        {
                            // An entry of -1 is added to Children before the new choice is built
                            // with index i.
                            mSelectedNode.GetComponent<ChoiceEditorNode>().Children.Add(-1);
                            mSelectedNode.GetComponent<ChoiceEditorNode>().AddChoice("example text", i);
                            ++i;
                        }
                    }

                    if (i > 0)
                    {
                        if (GUI.Button(new Rect(230, 120 + (i * 30), 125, 25), "RemoveChoice"))
                        {
                            // Remove takes away the last choice, at index i-1.
                            --i;
                            mSelectedNode.GetComponent<ChoiceEditorNode>().RemoveChoice(i);
                        }
                    }
                    GUI.Box(NoteRect, "Note:");
                    mSelectedNode.GetComponent<ConversationEditorNode>().Note = GUI.TextField(NoteInfoRect, mSelectedNode.GetComponent<ConversationEditorNode>().Note);
                    GUI.Box(LabelRect, "Label:");
                    mSelectedNode.transform.Find("NodeType").transform.Find("Label").gameObject.GetComponent<TextMesh>().text = GUI.TextField(LabelInfoRect, mSelectedNode.transform.Find("NodeType").transform.Find("Label").gameObject.GetComponent<TextMesh>().text);
                    mSelectedNode.GetComponent<ChoiceEditorNode>().UpdateScale();
                }
                break;
            case ConversationNodeTypes.Quest:
                // Holds the node's chapter and objective selection, which the grids below read and
                // update.
                QuestEditorNode qen = mSelectedNode.GetComponent<QuestEditorNode>();
                GUI.Box(new Rect(20, 50, 70, 25), "Action:");
                if (!ShowActionMenu)
                {
                    if (GUI.Button(new Rect(90, 50, 300, 25), mSelectedNode.transform.Find("Action").gameObject.GetComponent<TextMesh>().text))
                    {
                        if (ShowActionMenu)
                        {
                            CloseAllWindows();
                        }
                        else
                        {
                            CloseAllWindows();
                            ShowActionMenu = !ShowActionMenu;
                        }
                    }
                }
                if (ShowActionMenu)
                {
                    GUI.Box(new Rect(250, 20, 300, 25), "Choose Action");

                    // Lists the QuestActions names, with the shared index clamped to this list's
                    // length.
                    nameScrollView = GUI.BeginScrollView(new Rect(250, 80, 400, 145), nameScrollView, new Rect(0, 0, 300, ObjectiveActionNames.Length * 25));
                    GUI.Box(new Rect(0, 0, 125, ObjectiveActionNames.Length * 25), "");
                    NewActionSelection = GUI.SelectionGrid(new Rect(0, 0, 300, ObjectiveActionNames.Length * 25), Mathf.Min(NewActionSelection, ObjectiveActionNames.Length - 1), ObjectiveActionNames, 1);
                    GUI.EndScrollView();

                    mSelectedNode.transform.Find("Action").gameObject.GetComponent<TextMesh>().text = ObjectiveActionNames[NewActionSelection];
                    if (GUI.Button(new Rect(90, 50, 300, 25), "Back"))
                    {
                        mSelectedNode.transform.Find("Action").gameObject.GetComponent<TextMesh>().text = ObjectiveActionNames[NewActionSelection];
                        ShowActionMenu = false;
                    }
                }
                else
                {
                    GUI.Box(new Rect(20, 80, 70, 25), "Objective:");
                    
                    // Without an objectives file, the objective is free text limited to 120
                    // characters.
                    if (objectives == null)
                    {
                        mSelectedNode.transform.Find("Objective").gameObject.GetComponent<TextMesh>().text = GUI.TextField(new Rect(90, 80, 500, 25), mSelectedNode.transform.Find("Objective").gameObject.GetComponent<TextMesh>().text, 120);
                    }
                    else
                    {
                        // Picks the chapter. GUI.changed is true if any control so far in this
                        // window pass changed, and then the objective index goes back to the first
                        // entry of the chapter.
                        qen.m_selectedChapterIndex = GUI.SelectionGrid(new Rect(150, 80, 500, 25), qen.m_selectedChapterIndex, chapterNameArray, chapterNameArray.Length);
                        if (GUI.changed)
                        {
                            qen.m_selectedIndex = 0; 
                        }
                        // The list shows only the chosen chapter's objectives, and the chosen line
                        // is written into the Objective text on every pass.
                        objectivesScrollView = GUI.BeginScrollView(new Rect(250, 110, 400, 145), objectivesScrollView, new Rect(0, 0, 300, chapterObjectives[qen.m_selectedChapterIndex].Length * 25));
                        qen.m_selectedIndex = GUI.SelectionGrid(new Rect(0, 0, 300, chapterObjectives[qen.m_selectedChapterIndex].Length * 25), qen.m_selectedIndex, chapterObjectives[qen.m_selectedChapterIndex], 1);
                        mSelectedNode.transform.Find("Objective").gameObject.GetComponent<TextMesh>().text = chapterObjectives[qen.m_selectedChapterIndex][qen.m_selectedIndex];
                        GUI.EndScrollView();
                    }
                    GUI.Box(NoteRect, "Note:");
                    mSelectedNode.GetComponent<ConversationEditorNode>().Note = GUI.TextField(NoteInfoRect, mSelectedNode.GetComponent<ConversationEditorNode>().Note);
                    GUI.Box(LabelRect, "Label:");
                    mSelectedNode.transform.Find("NodeType").transform.Find("Label").gameObject.GetComponent<TextMesh>().text = GUI.TextField(LabelInfoRect, mSelectedNode.transform.Find("NodeType").transform.Find("Label").gameObject.GetComponent<TextMesh>().text);
                    mSelectedNode.GetComponent<QuestEditorNode>().UpdateScale();
                }
                break;
            // Status nodes keep their action in Action, the target name in ActionName and the
            // objective state in CheckState. The panel below depends on the action text.
            case ConversationNodeTypes.Status:
                GameObject ActionObject = mSelectedNode.transform.Find("Action").gameObject;
                GameObject ActionNameObject = mSelectedNode.transform.Find("ActionName").gameObject;
                GameObject ActionState = mSelectedNode.transform.Find("CheckState").gameObject;
                StatusEditorNode sen = mSelectedNode.GetComponent<StatusEditorNode>();
                
                GUI.Box(new Rect(20, 50, 70, 25), "Action:");
                if (!ShowActionMenu)
                {
                    if (GUI.Button(new Rect(90, 50, 300, 25), ActionObject.GetComponent<TextMesh>().text))
                    {
                        if (ShowActionMenu)
                        {
                            CloseAllWindows();
                        }
                        else
                        {
                            CloseAllWindows();
                            ShowActionMenu = !ShowActionMenu;
                        }
                    }
                }
                if (ShowActionMenu)
                {
                    GUI.Box(new Rect(250, 20, 300, 25), "Choose Action");

                    nameScrollView = GUI.BeginScrollView(new Rect(250, 80, 400, 145), nameScrollView, new Rect(0, 0, 300, StatusActionNames.Length * 25));
                    GUI.Box(new Rect(0, 0, 125, StatusActionNames.Length * 25), "");
                    // Choosing an action writes it at once, and the node is rescaled for the new
                    // text.
                    NewActionSelection = GUI.SelectionGrid(new Rect(0, 0, 300, StatusActionNames.Length * 25), Mathf.Min(NewActionSelection, StatusActionNames.Length - 1), StatusActionNames, 1);
                    GUI.EndScrollView();
                    
                    ActionObject.GetComponent<TextMesh>().text = StatusActionNames[NewActionSelection];
                    mSelectedNode.GetComponent<StatusEditorNode>().UpdateScale();

                    if (GUI.Button(new Rect(90, 50, 300, 25), "Back"))
                    {
                        ActionObject.GetComponent<TextMesh>().text = StatusActionNames[NewActionSelection];
                        ShowActionMenu = false;
                    }
                }
                else
                {
                    // The cases compare against StatusActions names, which is where the Action
                    // text comes from. Unknown text draws nothing more.
                    switch (ActionObject.GetComponent<TextMesh>().text)
                    {
                        case "CheckItem":
                            // Item checks have no state, so the CheckState child is hidden.
                            ActionState.SetActive(false);
                            ActionNameObject.transform.Find("Info").gameObject.GetComponent<TextMesh>().text = "Name:";
                            GUI.Box(new Rect(20, 80, 70, 25), "Item:");
                            if (!ShowActionNameMenu)
                            {
                                if (GUI.Button(new Rect(90, 80, 300, 25), ActionNameObject.GetComponent<TextMesh>().text))
                                {
                                    if (ShowActionNameMenu)
                                    {
                                        CloseAllWindows();
                                    }
                                    else
                                    {
                                        CloseAllWindows();
                                        ShowActionNameMenu = !ShowActionNameMenu;
                                    }
                                }
                            }

                            if (ShowActionNameMenu)
                            {
                                GUI.Box(new Rect(250, 20, 300, 25), "Choose Item");

                                // The item list is clamped to the last index, and the chosen name
                                // is written into ActionName on every pass.
                                nameScrollView = GUI.BeginScrollView(new Rect(250, 110, 400, 145), nameScrollView, new Rect(0, 0, 300, ItemNames.Length * 25));
                                GUI.Box(new Rect(0, 0, 125, ItemNames.Length * 25), "");
                                NewItemSelection = GUI.SelectionGrid(new Rect(0, 0, 300, ItemNames.Length * 25), Mathf.Min(NewItemSelection, ItemNames.Length - 1), ItemNames, 1);
                                GUI.EndScrollView();

                                ActionNameObject.GetComponent<TextMesh>().text = ItemNames[NewItemSelection];
                                mSelectedNode.GetComponent<StatusEditorNode>().UpdateScale();

                                if (GUI.Button(new Rect(90, 80, 300, 25), "Back"))
                                {
                                    ActionNameObject.GetComponent<TextMesh>().text = ItemNames[NewItemSelection];
                                    ShowActionNameMenu = false;
                                }
                            }
                            else
                            {
                                GUI.Box(NoteRect, "Note:");
                                mSelectedNode.GetComponent<ConversationEditorNode>().Note = GUI.TextField(NoteInfoRect, mSelectedNode.GetComponent<ConversationEditorNode>().Note);
                                GUI.Box(LabelRect, "Label:");
                                mSelectedNode.transform.Find("NodeType").transform.Find("Label").gameObject.GetComponent<TextMesh>().text = GUI.TextField(LabelInfoRect, mSelectedNode.transform.Find("NodeType").transform.Find("Label").gameObject.GetComponent<TextMesh>().text);
                                mSelectedNode.GetComponent<StatusEditorNode>().UpdateScale();
                            }
                            break;
                        case "CheckObjective":
                            // Objective checks show CheckState, and
                            // ConversationEditor.SetStartContinue is called for this node on every
                            // pass while this action is shown.
                            ActionState.SetActive(true);
                            ConversationEditor.m_singleton.SetStartContinue(mSelectedNode.GetComponent<StatusEditorNode>());
                            ActionNameObject.transform.Find("Info").gameObject.GetComponent<TextMesh>().text = "Name:";
                            GUI.Box(new Rect(10, 80, 100, 25), "Choose State:");

                            // ShowActionNameMenu here switches to the objective state list and not
                            // to a name list.
                            if (ShowActionNameMenu)
                            {
                                nameScrollView = GUI.BeginScrollView(new Rect(250, 110, 400, 145), nameScrollView, new Rect(0, 0, 300, ObjectiveStateNames.Length * 25));
                                GUI.Box(new Rect(0, 0, 125, ObjectiveStateNames.Length * 25), "");
                                NewStateSelection = GUI.SelectionGrid(new Rect(0, 0, 300, ObjectiveStateNames.Length * 25), NewStateSelection, ObjectiveStateNames, 1);
                                GUI.EndScrollView();

                                ActionState.GetComponent<TextMesh>().text = ObjectiveStateNames[NewStateSelection];
                                if (GUI.Button(new Rect(105, 80, 300, 25), "Back"))
                                {
                                    ActionState.GetComponent<TextMesh>().text = ObjectiveStateNames[NewStateSelection];
                                    ShowActionNameMenu = false;
                                }
                            }
                            else
                            {
                                if (GUI.Button(new Rect(105, 80, 300, 25), ActionState.GetComponent<TextMesh>().text))
                                {
                                    ShowActionNameMenu = true;
                                }

                                GUI.Box(new Rect(20, 110, 70, 25), "Objective:");

                                // The label shows the current objective text at the same spot
                                // where the free text field is drawn when no objectives file
                                // exists.
                                GUI.Label(new Rect(90, 140, 500, 25), ActionNameObject.GetComponent<TextMesh>().text);
                                if (objectives == null)
                                {
                                    ActionNameObject.GetComponent<TextMesh>().text = GUI.TextField(new Rect(90, 140, 500, 25), ActionNameObject.GetComponent<TextMesh>().text, 120);
                                }
                                else
                                {
                                    // Same chapter and objective grids as the Quest panel, but
                                    // kept on the StatusEditorNode and written into ActionName.
                                    sen.m_selectedChapterIndex = GUI.SelectionGrid(new Rect(150, 110, 500, 25), sen.m_selectedChapterIndex, chapterNameArray, chapterNameArray.Length);
                                    if (GUI.changed)
                                    {
                                        sen.m_selectedIndex = 0; 
                                    }
                                    objectivesScrollView = GUI.BeginScrollView(new Rect(250, 140, 400, 145), objectivesScrollView, new Rect(0, 0, 300, chapterObjectives[sen.m_selectedChapterIndex].Length * 25));
                                    sen.m_selectedIndex = GUI.SelectionGrid(new Rect(0, 0, 300, chapterObjectives[sen.m_selectedChapterIndex].Length * 25), sen.m_selectedIndex, chapterObjectives[sen.m_selectedChapterIndex], 1);
                                    mSelectedNode.transform.Find("ActionName").gameObject.GetComponent<TextMesh>().text = chapterObjectives[sen.m_selectedChapterIndex][sen.m_selectedIndex];
                                    GUI.EndScrollView();
                                }
                            }
                            mSelectedNode.GetComponent<StatusEditorNode>().UpdateScale();
                            break;
                        case "CheckBias":
                            ActionState.SetActive(false);
                            ActionNameObject.transform.Find("Info").gameObject.GetComponent<TextMesh>().text = "Name:";
                            // Bias checks pick from the bias example names loaded in Update.
                            GUI.Box(new Rect(20, 80, 70, 25), "Bias:");
                            if (!ShowActionNameMenu)
                            {
                                if (GUI.Button(new Rect(90, 80, 300, 25), ActionNameObject.GetComponent<TextMesh>().text))
                                {
                                    if (ShowActionNameMenu)
                                    {
                                        CloseAllWindows();
                                    }
                                    else
                                    {
                                        CloseAllWindows();
                                        ShowActionNameMenu = !ShowActionNameMenu;
                                    }
                                }
                            }

                            if (ShowActionNameMenu)
                            {
                                GUI.Box(new Rect(250, 20, 300, 25), "Choose Bias");

                                nameScrollView = GUI.BeginScrollView(new Rect(250, 110, 400, 145), nameScrollView, new Rect(0, 0, 300, m_biasExampleNames.Length * 25));
                                GUI.Box(new Rect(0, 0, 125, m_biasExampleNames.Length * 25), "");
                                // The bias list index is not clamped here, unlike the other
                                // pickers.
                                NewBiasSelection = GUI.SelectionGrid(new Rect(0, 0, 300, m_biasExampleNames.Length * 25), NewBiasSelection, m_biasExampleNames, 1);
                                GUI.EndScrollView();

                                ActionNameObject.GetComponent<TextMesh>().text = m_biasExampleNames[NewBiasSelection];
                                mSelectedNode.GetComponent<StatusEditorNode>().UpdateScale();

                                if (GUI.Button(new Rect(90, 80, 300, 25), "Back"))
                                {
                                    ActionNameObject.GetComponent<TextMesh>().text = m_biasExampleNames[NewBiasSelection];
                                    ShowActionNameMenu = false;
                                }
                            }
                            else
                            {
                                GUI.Box(NoteRect, "Note:");
                                mSelectedNode.GetComponent<ConversationEditorNode>().Note = GUI.TextField(NoteInfoRect, mSelectedNode.GetComponent<ConversationEditorNode>().Note);
                                GUI.Box(LabelRect, "Label:");
                                mSelectedNode.transform.Find("NodeType").transform.Find("Label").gameObject.GetComponent<TextMesh>().text = GUI.TextField(LabelInfoRect, mSelectedNode.transform.Find("NodeType").transform.Find("Label").gameObject.GetComponent<TextMesh>().text);
                                mSelectedNode.GetComponent<StatusEditorNode>().UpdateScale();
                            }
                            break;
                        // These two checks need no name, so ActionName is emptied and the Info
                        // child holds the question the node asks.
                        case "CheckIfAlreadySpokenTo":
                            ActionState.SetActive(false);
                            ActionNameObject.GetComponent<TextMesh>().text = "";
                            ActionNameObject.transform.Find("Info").gameObject.GetComponent<TextMesh>().text = "Has the player already spoken to this character?";
                            break;
                        case "CheckFailState":
                            ActionState.SetActive(false);
                            ActionNameObject.GetComponent<TextMesh>().text = "";
                            ActionNameObject.transform.Find("Info").gameObject.GetComponent<TextMesh>().text = "Has the player run out of attempts in the boss battle?";
                            break;
                        default:
                            break;
                    }
                }
                break;
            case ConversationNodeTypes.Item:
                GUI.Box(new Rect(20, 50, 70, 25), "Action:");
                // The Action button appears only while neither picker is open. The && chain means
                // the button is not drawn at all while either picker is open.
                if (!ShowActionMenu && !ShowActionNameMenu && GUI.Button(new Rect(90, 50, 300, 25), mSelectedNode.transform.Find("Action").gameObject.GetComponent<TextMesh>().text))
                {
                    if (ShowActionMenu)
                    {
                        CloseAllWindows();
                    }
                    else
                    {
                        CloseAllWindows();
                        ShowActionMenu = !ShowActionMenu;
                    }
                }

                // The Item button has the same rule, so both pickers are reached from the main
                // view.
                if (!ShowActionNameMenu && !ShowActionMenu)
                {
                    GUI.Box(new Rect(20, 80, 70, 25), "Item:");
                    if (GUI.Button(new Rect(90, 80, 300, 25), mSelectedNode.transform.Find("ItemName").gameObject.GetComponent<TextMesh>().text))
                    {
                        if (ShowActionNameMenu)
                        {
                            CloseAllWindows();
                        }
                        else
                        {
                            CloseAllWindows();
                            ShowActionNameMenu = !ShowActionNameMenu;
                        }
                    }
                }

                if (ShowActionMenu)
                {
                    GUI.Box(new Rect(250, 20, 300, 25), "Choose Action");

                    nameScrollView = GUI.BeginScrollView(new Rect(250, 80, 400, 145), nameScrollView, new Rect(0, 0, 300, ItemActionNames.Length * 25));
                    GUI.Box(new Rect(0, 0, 125, ItemActionNames.Length * 25), "");
                    // Lists the ItemActions names, with the shared index clamped to this list.
                    NewActionSelection = GUI.SelectionGrid(new Rect(0, 0, 300, ItemActionNames.Length * 25), Mathf.Min(NewActionSelection, ItemActionNames.Length - 1), ItemActionNames, 1);
                    GUI.EndScrollView();

                    mSelectedNode.transform.Find("Action").gameObject.GetComponent<TextMesh>().text = ItemActionNames[NewActionSelection];
                    if (GUI.Button(new Rect(90, 50, 300, 25), "Back"))
                    {
                        mSelectedNode.transform.Find("Action").gameObject.GetComponent<TextMesh>().text = ItemActionNames[NewActionSelection];
                        ShowActionMenu = false;
                    }
                }
                else if (ShowActionNameMenu)
                {
                    GUI.Box(new Rect(250, 20, 300, 25), "Choose Item");

                    nameScrollView = GUI.BeginScrollView(new Rect(250, 110, 400, 145), nameScrollView, new Rect(0, 0, 300, ItemNames.Length * 25));
                    GUI.Box(new Rect(0, 0, 125, ItemNames.Length * 25), "");
                    NewItemSelection = GUI.SelectionGrid(new Rect(0, 0, 300, ItemNames.Length * 25), Mathf.Min(NewItemSelection, ItemNames.Length - 1), ItemNames, 1);
                    GUI.EndScrollView();

                    mSelectedNode.transform.Find("ItemName").gameObject.GetComponent<TextMesh>().text = ItemNames[NewItemSelection];
                    mSelectedNode.GetComponent<ItemEditorNode>().UpdateScale();

                    if (GUI.Button(new Rect(90, 80, 300, 25), "Back"))
                    {
                        mSelectedNode.transform.Find("ItemName").gameObject.GetComponent<TextMesh>().text = ItemNames[NewItemSelection];
                        ShowActionNameMenu = false;
                    }
                }
                else
                {
                    GUI.Box(new Rect(20, 110, 70, 25), "Dialogue:");
                    // A free line of dialogue, up to 512 characters, kept on the item node.
                    mSelectedNode.transform.Find("Dialogue").gameObject.GetComponent<TextMesh>().text = GUI.TextField(new Rect(90, 110, 500, 25), mSelectedNode.transform.Find("Dialogue").gameObject.GetComponent<TextMesh>().text, 512);
                    GUI.Box(NoteRect, "Note:");
                    mSelectedNode.GetComponent<ConversationEditorNode>().Note = GUI.TextField(NoteInfoRect, mSelectedNode.GetComponent<ConversationEditorNode>().Note);
                    GUI.Box(LabelRect, "Label:");
                    mSelectedNode.transform.Find("NodeType").transform.Find("Label").gameObject.GetComponent<TextMesh>().text = GUI.TextField(LabelInfoRect, mSelectedNode.transform.Find("NodeType").transform.Find("Label").gameObject.GetComponent<TextMesh>().text);
                    mSelectedNode.GetComponent<ItemEditorNode>().UpdateScale();
                }
                break;
            case ConversationNodeTypes.Bias:
                GUI.Box(new Rect(20, 50, 70, 25), "Bias:");
                // For Bias nodes, ShowActionMenu opens the bias list, which reuses
                // NewItemSelection as its index.
                if (!ShowActionMenu)
                {
                    if (GUI.Button(new Rect(90, 50, 300, 25), mSelectedNode.transform.Find("Bias").gameObject.GetComponent<TextMesh>().text))
                    {
                        if (ShowActionMenu)
                        {
                            CloseAllWindows();
                        }
                        else
                        {
                            CloseAllWindows();
                            ShowActionMenu = !ShowActionMenu;
                        }
                    }
                }

                if (ShowActionMenu)
                {
                    GUI.Box(new Rect(250, 20, 300, 25), "Choose Bias");

                    nameScrollView = GUI.BeginScrollView(new Rect(250, 80, 400, 145), nameScrollView, new Rect(0, 0, 300, m_biasExampleNames.Length * 25));
                    GUI.Box(new Rect(0, 0, 125, m_biasExampleNames.Length * 25), "");
                    NewItemSelection = GUI.SelectionGrid(new Rect(0, 0, 300, m_biasExampleNames.Length * 25), Mathf.Min(NewItemSelection, m_biasExampleNames.Length - 1), m_biasExampleNames, 1);
                    GUI.EndScrollView();

                    mSelectedNode.transform.Find("Bias").gameObject.GetComponent<TextMesh>().text = m_biasExampleNames[NewItemSelection];
                    mSelectedNode.GetComponent<BiasEditorNode>().UpdateScale();

                    if (GUI.Button(new Rect(90, 50, 300, 25), "Back"))
                    {
                        mSelectedNode.transform.Find("Bias").gameObject.GetComponent<TextMesh>().text = m_biasExampleNames[NewItemSelection];
                        ShowActionMenu = false;
                    }
                }
                else
                {
                    GUI.Box(NoteRect, "Note:");
                    mSelectedNode.GetComponent<ConversationEditorNode>().Note = GUI.TextField(NoteInfoRect, mSelectedNode.GetComponent<ConversationEditorNode>().Note);
                    GUI.Box(LabelRect, "Label:");
                    mSelectedNode.transform.Find("NodeType").transform.Find("Label").gameObject.GetComponent<TextMesh>().text = GUI.TextField(LabelInfoRect, mSelectedNode.transform.Find("NodeType").transform.Find("Label").gameObject.GetComponent<TextMesh>().text);
                    mSelectedNode.GetComponent<BiasEditorNode>().UpdateScale();
                }
                break;
            case ConversationNodeTypes.CriticalBias:
                GUI.Box(new Rect(20, 50, 70, 25), "Critical Bias:");
                // Same pattern as Bias, reading the critical bias names instead.
                if (!ShowActionMenu && GUI.Button(new Rect(90, 50, 300, 25), mSelectedNode.transform.Find("CriticalBias").gameObject.GetComponent<TextMesh>().text))
                {
                    CloseAllWindows();
                    ShowActionMenu = !ShowActionMenu;
                }

                if (ShowActionMenu)
                {
                    GUI.Box(new Rect(250, 20, 300, 25), "Choose Critical Bias");

                    nameScrollView = GUI.BeginScrollView(new Rect(250, 80, 400, 145), nameScrollView, new Rect(0, 0, 300, m_criticalBiasNames.Length * 25));
                    GUI.Box(new Rect(0, 0, 125, m_criticalBiasNames.Length * 25), "");
                    NewItemSelection = GUI.SelectionGrid(new Rect(0, 0, 300, m_criticalBiasNames.Length * 25), Mathf.Min(NewItemSelection, m_criticalBiasNames.Length - 1), m_criticalBiasNames, 1);
                    GUI.EndScrollView();

                    mSelectedNode.transform.Find("CriticalBias").gameObject.GetComponent<TextMesh>().text = m_criticalBiasNames[NewItemSelection];
                    mSelectedNode.GetComponent<CriticalBiasEditorNode>().UpdateScale();

                    if (GUI.Button(new Rect(90, 50, 300, 25), "Back"))
                    {
                        mSelectedNode.transform.Find("CriticalBias").gameObject.GetComponent<TextMesh>().text = m_criticalBiasNames[NewItemSelection];
                        ShowActionMenu = false;
                    }
                }
                else
                {
                    GUI.Box(NoteRect, "Note:");
                    mSelectedNode.GetComponent<ConversationEditorNode>().Note = GUI.TextField(NoteInfoRect, mSelectedNode.GetComponent<ConversationEditorNode>().Note);
                    GUI.Box(LabelRect, "Label:");
                    mSelectedNode.transform.Find("NodeType").transform.Find("Label").gameObject.GetComponent<TextMesh>().text = GUI.TextField(LabelInfoRect, mSelectedNode.transform.Find("NodeType").transform.Find("Label").gameObject.GetComponent<TextMesh>().text);
                    mSelectedNode.GetComponent<CriticalBiasEditorNode>().UpdateScale();
                }
                break;
            case ConversationNodeTypes.Boss:
                GUI.Box(new Rect(250, 20, 300, 25), "Boss Node Type");
                // The stored text decides the grid position on every pass: "ITEM" in any case
                // gives 0, and anything else gives 1.
                if (mSelectedNode.transform.Find("BossType").gameObject.GetComponent<TextMesh>().text.ToUpper() == "ITEM")
                {
                    BossTypeSelection = 0;
                }
                else
                {
                    BossTypeSelection = 1;
                }
                BossTypeSelection = GUI.SelectionGrid(new Rect(150, 50, 500, 25), BossTypeSelection, BossNodeTypes, 2);
                // The grid choice is written back in the BossNodeTypes spelling, so the stored
                // text is always one of the two modes after this.
                mSelectedNode.transform.Find("BossType").gameObject.GetComponent<TextMesh>().text = BossNodeTypes[BossTypeSelection];
                if (mSelectedNode.transform.Find("BossType").gameObject.GetComponent<TextMesh>().text.ToUpper() == "ITEM")
                {
                    // Only the child that matches the mode is shown on the node.
                    mSelectedNode.transform.Find("ItemName").gameObject.SetActive(true);
                    mSelectedNode.transform.Find("BiasName").gameObject.SetActive(false);
                    GUI.Box(new Rect(250, 100, 300, 25), "Choose Item");

                    nameScrollView = GUI.BeginScrollView(new Rect(250, 160, 400, 145), nameScrollView, new Rect(0, 0, 300, ItemNames.Length * 25));
                    GUI.Box(new Rect(0, 0, 125, ItemNames.Length * 25), "");
                    // Moves the shared index to the node's stored item when the index is out of
                    // range or names a different item, so the list highlights what the node holds.
                    // If no name matches, the index stays as it is and is clamped below.
                    if (NewItemSelection >= ItemNames.Length || ItemNames[NewItemSelection] != mSelectedNode.transform.Find("ItemName").gameObject.GetComponent<TextMesh>().text)
                    {
                        for (int i = 0; i < ItemNames.Length; ++i)
                        {
                            if (ItemNames[i] == mSelectedNode.transform.Find("ItemName").gameObject.GetComponent<TextMesh>().text)
                            {
                                NewItemSelection = i;
                                break;
                            }
                        }
                    }
                    NewItemSelection = GUI.SelectionGrid(new Rect(0, 0, 300, ItemNames.Length * 25), Mathf.Min(NewItemSelection, ItemNames.Length - 1), ItemNames, 1);
                    GUI.EndScrollView();

                    // The selected item is written back on every pass.
                    mSelectedNode.transform.Find("ItemName").gameObject.GetComponent<TextMesh>().text = ItemNames[NewItemSelection];
                }
                else if (mSelectedNode.transform.Find("BossType").gameObject.GetComponent<TextMesh>().text.ToUpper() == "BIAS")
                {
                    mSelectedNode.transform.Find("ItemName").gameObject.SetActive(false);
                    mSelectedNode.transform.Find("BiasName").gameObject.SetActive(true);
                    GUI.Box(new Rect(250, 100, 300, 25), "Choose Bias");

                    nameScrollView = GUI.BeginScrollView(new Rect(250, 160, 400, 145), nameScrollView, new Rect(0, 0, 300, m_biasExampleNames.Length * 25));
                    GUI.Box(new Rect(0, 0, 125, ItemNames.Length * 25), "");
                    // Same resync for bias mode, matching against the BiasName child.
                    if (NewItemSelection >= m_biasExampleNames.Length || m_biasExampleNames[NewItemSelection] != mSelectedNode.transform.Find("BiasName").gameObject.GetComponent<TextMesh>().text)
                    {
                        for (int i = 0; i < m_biasExampleNames.Length; ++i)
                        {
                            if (m_biasExampleNames[i] == mSelectedNode.transform.Find("BiasName").gameObject.GetComponent<TextMesh>().text)
                            {
                                NewItemSelection = i;
                                break;
                            }
                        }
                    }
                    NewItemSelection = GUI.SelectionGrid(new Rect(0, 0, 300, m_biasExampleNames.Length * 25), Mathf.Min(NewItemSelection, m_biasExampleNames.Length - 1), m_biasExampleNames, 1);
                    GUI.EndScrollView();

                    mSelectedNode.transform.Find("BiasName").gameObject.GetComponent<TextMesh>().text = m_biasExampleNames[NewItemSelection];
                }
                else
                {
                    mSelectedNode.transform.Find("ItemName").gameObject.SetActive(false);
                    mSelectedNode.transform.Find("BiasName").gameObject.SetActive(false);
                }
                mSelectedNode.GetComponent<BossEditorNode>().UpdateScale();
                // Any change in this window pass closes the name picker flag.
                if (GUI.changed)
                {
                    ShowActionNameMenu = false;
                }
                if (GUI.Button(new Rect(90, 130, 300, 25), mSelectedNode.transform.Find("ItemName").gameObject.GetComponent<TextMesh>().text))
                {
                    mSelectedNode.transform.Find("ItemName").gameObject.GetComponent<TextMesh>().text = ItemNames[Mathf.Min(NewItemSelection, ItemNames.Length - 1)];
                    ShowActionNameMenu = false;
                }
                break;
            // Two pickers share one index: ShowActionMenu picks the critical bias and
            // showActionMenu2 picks its state, each clamped to its own list.
            case ConversationNodeTypes.CriticalBiasStatus:
                GUI.Box(new Rect(20, 50, 70, 25), "Critical Bias:");
                GUI.Box(new Rect(20, 100, 70, 25), "State:");
                if (!ShowActionMenu)
                {
                    if (GUI.Button(new Rect(90, 50, 300, 25), mSelectedNode.transform.Find("CriticalBias").gameObject.GetComponent<TextMesh>().text))
                    {
                        CloseAllWindows();
                        ShowActionMenu = !ShowActionMenu;
                    }
                }

                if (!showActionMenu2)
                {
                    if (GUI.Button(new Rect(90, 100, 300, 25), mSelectedNode.transform.Find("BiasState").gameObject.GetComponent<TextMesh>().text))
                    {
                        // Opening the state list also turns the bias list off, so only one picker
                        // draws at a time.
                        CloseAllWindows();
                        ShowActionMenu = false;
                        showActionMenu2 = true;
                    }
                }

                if (ShowActionMenu)
                {
                    GUI.Box(new Rect(250, 20, 300, 25), "Choose Critical Bias");

                    nameScrollView = GUI.BeginScrollView(new Rect(250, 80, 400, 145), nameScrollView, new Rect(0, 0, 300, m_criticalBiasNames.Length * 25));
                    GUI.Box(new Rect(0, 0, 125, m_criticalBiasNames.Length * 25), "");
                    NewItemSelection = GUI.SelectionGrid(new Rect(0, 0, 300, m_criticalBiasNames.Length * 25), Mathf.Min(NewItemSelection, m_criticalBiasNames.Length - 1), m_criticalBiasNames, 1);
                    GUI.EndScrollView();

                    mSelectedNode.transform.Find("CriticalBias").gameObject.GetComponent<TextMesh>().text = m_criticalBiasNames[NewItemSelection];
                    mSelectedNode.GetComponent<CriticalBiasStatusEditorNode>().UpdateScale();

                    if (GUI.Button(new Rect(90, 50, 300, 25), "Back"))
                    {
                        mSelectedNode.transform.Find("CriticalBias").gameObject.GetComponent<TextMesh>().text = m_criticalBiasNames[NewItemSelection];
                        ShowActionMenu = false;
                    }
                }
                else if (showActionMenu2)
                {
                    GUI.Box(new Rect(250, 20, 300, 25), "Choose Critical Bias");

                    nameScrollView = GUI.BeginScrollView(new Rect(250, 130, 400, 145), nameScrollView, new Rect(0, 0, 300, CriticalBiasStates.Length * 25));
                    GUI.Box(new Rect(0, 0, 125, CriticalBiasStates.Length * 25), "");
                    // Picks a state from CriticalBiasStates and writes it into the BiasState child
                    // on every pass.
                    NewItemSelection = GUI.SelectionGrid(new Rect(0, 0, 300, CriticalBiasStates.Length * 25), Mathf.Min(NewItemSelection, CriticalBiasStates.Length - 1), CriticalBiasStates, 1);
                    GUI.EndScrollView();

                    mSelectedNode.transform.Find("BiasState").gameObject.GetComponent<TextMesh>().text = CriticalBiasStates[NewItemSelection];
                    mSelectedNode.GetComponent<CriticalBiasStatusEditorNode>().UpdateScale();

                    if (GUI.Button(new Rect(90, 100, 300, 25), "Back"))
                    {
                        mSelectedNode.transform.Find("BiasState").gameObject.GetComponent<TextMesh>().text = CriticalBiasStates[NewItemSelection];
                        showActionMenu2 = false;
                    }
                }
                else
                {
                    GUI.Box(NoteRect, "Note:");
                    mSelectedNode.GetComponent<ConversationEditorNode>().Note = GUI.TextField(NoteInfoRect, mSelectedNode.GetComponent<ConversationEditorNode>().Note);
                    GUI.Box(LabelRect, "Label:");
                    mSelectedNode.transform.Find("NodeType").transform.Find("Label").gameObject.GetComponent<TextMesh>().text = GUI.TextField(LabelInfoRect, mSelectedNode.transform.Find("NodeType").transform.Find("Label").gameObject.GetComponent<TextMesh>().text);
                    mSelectedNode.GetComponent<CriticalBiasStatusEditorNode>().UpdateScale();
                }
                break;
            case ConversationNodeTypes.BiasEvent:
                // While the type list is closed, the panel shows note, label, event type and event
                // name fields together.
                if (!ShowActionMenu)
                {
                    GUI.Box(NoteRect, "Note:");
                    mSelectedNode.GetComponent<ConversationEditorNode>().Note = GUI.TextField(NoteInfoRect, mSelectedNode.GetComponent<ConversationEditorNode>().Note);
                    GUI.Box(LabelRect, "Label:");
                    mSelectedNode.transform.Find("NodeType").transform.Find("Label").gameObject.GetComponent<TextMesh>().text = GUI.TextField(LabelInfoRect, mSelectedNode.transform.Find("NodeType").transform.Find("Label").gameObject.GetComponent<TextMesh>().text);

                    GUI.Box(new Rect(20, 50, 130, 25), "Bias Event Type:");
                    if (GUI.Button(new Rect(140, 50, 300, 25), mSelectedNode.transform.Find("BiasEventType").gameObject.GetComponent<TextMesh>().text))
                    {
                        CloseAllWindows();
                        ShowActionMenu = !ShowActionMenu;
                    }

                    GUI.Box(new Rect(20, 120, 130, 25), "Bias Event Name:");
                    mSelectedNode.transform.Find("BiasEventName").gameObject.GetComponent<TextMesh>().text = GUI.TextField(new Rect(140, 120, 500, 25), mSelectedNode.transform.Find("BiasEventName").gameObject.GetComponent<TextMesh>().text);
                }

                if (ShowActionMenu)
                {
                    GUI.Box(new Rect(250, 20, 300, 25), "Choose Bias Event");

                    nameScrollView = GUI.BeginScrollView(new Rect(250, 80, 400, 145), nameScrollView, new Rect(0, 0, 300, BiasEventNodeTypes.Length * 25));
                    GUI.Box(new Rect(0, 0, 125, BiasEventNodeTypes.Length * 25), "");
                    // Picks None, Start or End. The choice is written on every pass, so Back only
                    // closes the list.
                    NewActionSelection = GUI.SelectionGrid(new Rect(0, 0, 300, BiasEventNodeTypes.Length * 25), Mathf.Min(NewActionSelection, BiasEventNodeTypes.Length - 1), BiasEventNodeTypes, 1);
                    GUI.EndScrollView();

                    mSelectedNode.transform.Find("BiasEventType").gameObject.GetComponent<TextMesh>().text = BiasEventNodeTypes[NewActionSelection];
                    if (GUI.Button(new Rect(90, 50, 300, 25), "Back"))
                    {
                        ShowActionMenu = false;
                    }
                }

                // Rescales on every pass, so the node's size follows the edited name and type
                // text.
                mSelectedNode.GetComponent<BiasEventEditorNode>().UpdateScale();
                break;
            case ConversationNodeTypes.Animation:
                // Each of the two pickers hides the other one's button and label while it is open.
                if (!ShowSpeakerMenu)
                {
                    GUI.Box(new Rect(20, 50, 70, 25), "Animation:");
                }
                if (!ShowActionMenu && !ShowSpeakerMenu)
                {
                    GUI.Box(new Rect(20, 80, 70, 25), "Speaker:");
                }

                if (!ShowActionMenu && !ShowSpeakerMenu)
                {
                    if (GUI.Button(new Rect(90, 50, 300, 25), mSelectedNode.transform.Find("Animation").gameObject.GetComponent<TextMesh>().text))
                    {
                        if (ShowActionMenu)
                        {
                            CloseAllWindows();
                        }
                        else
                        {
                            CloseAllWindows();
                            ShowActionMenu = !ShowActionMenu;
                        }
                    }
                }

                if (!ShowSpeakerMenu && !ShowActionMenu)
                {
                    if (GUI.Button(new Rect(90, 80, 300, 25), mSelectedNode.transform.Find("Speaker").gameObject.GetComponent<TextMesh>().text))
                    {
                        CloseAllWindows();
                        ShowSpeakerMenu = !ShowSpeakerMenu;
                    }
                }

                if (ShowActionMenu)
                {
                    GUI.Box(new Rect(250, 20, 300, 25), "Choose Animation");

                    nameScrollView = GUI.BeginScrollView(new Rect(250, 80, 400, 145), nameScrollView, new Rect(0, 0, 300, AnimationStrings.Length * 25));
                    GUI.Box(new Rect(0, 0, 125, AnimationStrings.Length * 25), "");
                    // Lists the ActionAnimation names read in Start, with the shared index clamped
                    // to that list.
                    NewActionSelection = GUI.SelectionGrid(new Rect(0, 0, 300, AnimationStrings.Length * 25), Mathf.Min(NewActionSelection, AnimationStrings.Length - 1), AnimationStrings, 1);
                    GUI.EndScrollView();

                    mSelectedNode.transform.Find("Animation").gameObject.GetComponent<TextMesh>().text = AnimationStrings[NewActionSelection];
                    if (GUI.Button(new Rect(90, 50, 300, 25), "Back"))
                    {
                        mSelectedNode.transform.Find("Animation").gameObject.GetComponent<TextMesh>().text = AnimationStrings[NewActionSelection];
                        ShowActionMenu = false;
                    }
                }
                else if (ShowSpeakerMenu)
                {
                    GUI.Box(new Rect(250, 20, 300, 25), "Choose Speaker");
                    // The Animation speaker offers only the two fixed labels, whatever the
                    // conversation type.
                    if (GUI.Button(new Rect(20, 80, 300, 25), "NOT JAMAL"))
                    {
                        mSelectedNode.transform.Find("Speaker").gameObject.GetComponent<TextMesh>().text = "NOT JAMAL";
                        ShowSpeakerMenu = false;
                    }

                    if (GUI.Button(new Rect(320, 80, 300, 25), "JAMAL"))
                    {
                        mSelectedNode.transform.Find("Speaker").gameObject.GetComponent<TextMesh>().text = "JAMAL";
                        ShowSpeakerMenu = false;
                    }
                }
                else
                {
                    GUI.Box(NoteRect, "Note:");
                    mSelectedNode.GetComponent<ConversationEditorNode>().Note = GUI.TextField(NoteInfoRect, mSelectedNode.GetComponent<ConversationEditorNode>().Note);
                    GUI.Box(LabelRect, "Label:");
                    mSelectedNode.transform.Find("NodeType").transform.Find("Label").gameObject.GetComponent<TextMesh>().text = GUI.TextField(LabelInfoRect, mSelectedNode.transform.Find("NodeType").transform.Find("Label").gameObject.GetComponent<TextMesh>().text);
                    mSelectedNode.GetComponent<AnimationEditorNode>().UpdateScale();
                }
                break;
            default:
                // Node types without a panel only log their type.
                Debug.Log("ConvoEditorGUIController - EditNodeInfo - No node type found for " + type.ToString());
                break;
        }

        // Nodes are saved after every pass of the panel, so edits are stored without a separate
        // apply step.
        ConversationEditor.m_singleton.SaveNodes();
    }

    private void SavePromptWindow(int WindowID)
    {
        GUI.Label(new Rect(15, 25, 400, 30), "If you continue without saving you will lose the current conversation.");
        // Save stores the current conversation under its present name, then goes on to whichever
        // window OpeningNew asks for.
        if (GUI.Button(new Rect(120, 100, 75, 25), "Save"))
        {
            ConversationName = ConversationEditor.m_singleton.GetConversationName();
            Conversations.m_singleton.SaveConversationData(ConversationName);
            ShowSavePrompt = false;
            if (OpeningNew)
            {
                ShowNewConvoWindow = true;
                OpeningNew = false;
            }
            else
            {
                ShowOpenConvoWindow = true;
            }
        }
        // Don't Save goes on to the same next window without writing anything.
        if (GUI.Button(new Rect(205, 100, 75, 25), "Don't Save"))
        {
            ShowSavePrompt = false;
            if (OpeningNew)
            {
                ShowNewConvoWindow = true;
                OpeningNew = false;
            }
            else
            {
                ShowOpenConvoWindow = true;
            }
        }
        // Cancel clears OpeningNew, so the next Open or New decides again where to go.
        if (GUI.Button(new Rect(300, 100, 75, 25), "Cancel"))
        {
            ShowSavePrompt = false;
            ShowNewConvoWindow = false;
            OpeningNew = false;
        }
    }

    private void SaveWindow(int WindowID)
    {
        // The save tree lays out its rows from zero on every pass.
        mDirCount = 0;
        if (!ShowNewFolderMenu)
        {
            if (GUI.Button(new Rect(SaveWindowRect.width / 2 - 25, SaveWindowRect.height - 30, 50, 25), "Save"))
            {
                // In script mode, the conversation is always saved as a script under the typed
                // name, without the overwrite check.
                if (saveAsScript)
                {
                    Conversations.m_singleton.SaveConversationAsScript(ConversationName);
                    CloseAllWindows();
                }
                else if (ConversationEditor.m_singleton.mOpenableConversationNames.Contains(ConversationName))
                {
                    if (OriginalConversationName == ConversationName)
                    {
                        Conversations.m_singleton.SaveConversationData(ConversationName);
                        CloseAllWindows();
                    }
                    else
                    {
                        ShowOverwriteConfirmation = true;
                    }
                }
                else
                {
                    Conversations.m_singleton.SaveConversationData(ConversationName);
                    CloseAllWindows();
                }
            }
            saveAsScript = GUI.Toggle(new Rect(SaveWindowRect.width / 2 + 35, SaveWindowRect.height - 30, 100, 25), saveAsScript, "Save as script");
            // The selected directory is shown under the name field, and the tree below is drawn
            // from the root.
            GUI.Box(new Rect(25, 50, 400, 25), Conversations.m_singleton.SelectedDirectoryPath);
            SaveDirectory(0, 0);

            ConversationName = GUI.TextField(new Rect(25, 25, 400, 25), ConversationName);
        }
        else
        {
            // In folder mode, the box previews the new folder's path, joined with a backslash.
            GUI.Box(new Rect(25, 50, 400, 25), Conversations.m_singleton.SelectedDirectoryPath + "\\" + FolderName);
            if (GUI.Button(new Rect(20, SaveWindowRect.height - 30, 200, 25), "Confirm"))
            {
                // The folder is created and the conversation list refreshed before the windows
                // close.
                Conversations.m_singleton.AddDirectory(FolderName);
                ConversationEditor.m_singleton.RefreshConversations();
                CloseAllWindows();
            }
            if (GUI.Button(new Rect(250, SaveWindowRect.height - 30, 200, 25), "Cancel"))
            {
                CloseAllWindows();
            }
            // Same tree as in save mode, so the parent folder can be chosen before confirming.
            CreateNewFolder(0, 0);
            FolderName = GUI.TextField(new Rect(25, 25, 400, 25), FolderName);
        }
        if (GUI.Button(new Rect(SaveWindowRect.width - 35, 2, 30, 15), "X"))
        {
            CloseAllWindows();
        }
    }

    /// <summary>
    /// Draws the directory tree for folder mode, starting 40 pixels lower than in the open window.
    /// Clicking a name only sets SelectedDirectoryPath and does not load files.
    /// </summary>
    private void CreateNewFolder(int indent, int index)
    {
        for (int i = 0; i < Conversations.m_singleton.ConversationHierarchy.Count; i++)
        {
            if (Conversations.m_singleton.ConversationHierarchy[i].ID == index)
            {
                if (Conversations.m_singleton.ConversationHierarchy[i].Directories.Count != 0)
                {
                    string text = "O";
                    if (Conversations.m_singleton.ConversationHierarchy[i].Open)
                    {
                        text = "X";
                    }
                    if (GUI.Button(new Rect(220 + (indent * 20), 102 + (mDirCount * 25), 25, 23), text))
                    {
                        DirectoryHierarchy temp = Conversations.m_singleton.ConversationHierarchy[i];
                        temp.Open = !temp.Open;
                        Conversations.m_singleton.ConversationHierarchy[i] = temp;
                    }
                }

                if (GUI.Button(new Rect(20 + (indent * 20), 100 + (mDirCount * 25), 200, 25), Conversations.m_singleton.ConversationHierarchy[i].Name))
                {
                    Conversations.m_singleton.SelectedDirectoryPath = Conversations.m_singleton.ConversationHierarchy[i].DirPath.Substring(GetDirName().Length);
                }
                else
                {
                    if (Conversations.m_singleton.ConversationHierarchy[i].Directories.Count > 0 && Conversations.m_singleton.ConversationHierarchy[i].Open)
                    {
                        foreach (KeyValuePair<int, string> dir in Conversations.m_singleton.ConversationHierarchy[i].Directories)
                        {
                            mDirCount++;
                            CreateNewFolder(indent + 1, dir.Key);
                        }
                    }
                }

                break;
            }
        }
    }

    /// <summary>
    /// The same tree as CreateNewFolder, used while naming a save. Clicking a name chooses the
    /// target directory only.
    /// </summary>
    private void SaveDirectory(int indent, int index)
    {
        for (int i = 0; i < Conversations.m_singleton.ConversationHierarchy.Count; i++)
        {
            if (Conversations.m_singleton.ConversationHierarchy[i].ID == index)
            {
                if (Conversations.m_singleton.ConversationHierarchy[i].Directories.Count != 0)
                {
                    string text = "O";
                    if (Conversations.m_singleton.ConversationHierarchy[i].Open)
                    {
                        text = "X";
                    }
                    if (GUI.Button(new Rect(220 + (indent * 20), 102 + (mDirCount * 25), 25, 23), text))
                    {
                        DirectoryHierarchy temp = Conversations.m_singleton.ConversationHierarchy[i];
                        temp.Open = !temp.Open;
                        Conversations.m_singleton.ConversationHierarchy[i] = temp;
                    }
                }

                if (GUI.Button(new Rect(20 + (indent * 20), 100 + (mDirCount * 25), 200, 25), Conversations.m_singleton.ConversationHierarchy[i].Name))
                {
                    Conversations.m_singleton.SelectedDirectoryPath = Conversations.m_singleton.ConversationHierarchy[i].DirPath.Substring(GetDirName().Length);
                }
                else
                {
                    if (Conversations.m_singleton.ConversationHierarchy[i].Directories.Count > 0 && Conversations.m_singleton.ConversationHierarchy[i].Open)
                    {
                        foreach (KeyValuePair<int, string> dir in Conversations.m_singleton.ConversationHierarchy[i].Directories)
                        {
                            mDirCount++;
                            SaveDirectory(indent + 1, dir.Key);
                        }
                    }
                }

                break;
            }
        }
    }

    private void OverwriteConfirmation(int WindowID)
    {
        GUI.Label(new Rect(15, 25, 400, 30), "If you continue you will overwrite " + ConversationName + ".");
        // Confirm writes over the existing conversation and closes every window.
        if (GUI.Button(new Rect(120, 100, 75, 25), "Confirm"))
        {
            Conversations.m_singleton.SaveConversationData(ConversationName);
            CloseAllWindows();
            ShowOverwriteConfirmation = false;
        }
        // Cancel hides only this prompt, so the Save window stays open to edit the name.
        if (GUI.Button(new Rect(205, 100, 75, 25), "Cancel"))
        {
            ShowOverwriteConfirmation = false;
        }
    }

    private void DeleteLineConfirmation(int WindowID)
    {
        GUI.Label(new Rect(15, 25, 400, 30), "Are you sure you want to delete this line?");
        if (GUI.Button(new Rect(120, 100, 75, 25), "Confirm"))
        {
            // The input controller deletes the line; afterwards only this prompt is closed.
            ConversationEditorInputController.DeleteLine();
            ShowDeleteConfirmation = false;
        }
        if (GUI.Button(new Rect(205, 100, 75, 25), "Cancel"))
        {
            ShowDeleteConfirmation = false;
            // On cancel, the hit line's renderers get their colours back: the first one fades from
            // white to red, and the rest are plain red.
            LineRenderer[] lines = ConversationEditorInputController.mLineHit.GetComponentsInChildren<LineRenderer>();
            bool first = true;
            foreach (LineRenderer line in lines)
            {
                if (first)
                {
                    line.startColor = Color.white;
                    line.endColor = Color.red;
                    first = false;
                }
                else
                {
                    line.startColor = Color.red;
                    line.endColor = Color.red;
                }
            }
        }
    }

    private void EditNumberFailsWindow(int WindowID)
    {
        // The grid index is stored directly as NumberOfFailsAllowed on every pass, so index 3
        // means three fails. The seven columns keep all labels on one row.
        ConversationEditor.m_singleton.mLoadedConversationData._data.NumberOfFailsAllowed = GUI.SelectionGrid(new Rect(25, 25, 250, 30), ConversationEditor.m_singleton.mLoadedConversationData._data.NumberOfFailsAllowed, PossibleNumFails, 7);
        // OK only closes the window and marks the conversation changed, since the value is already
        // stored.
        if (GUI.Button(new Rect(25, 60, 100, 50), "OK"))
        {
            ShowFailsWindow = false;
            ConversationEditor.m_singleton.pDirty = true;
        }
    }

    private void CheckCursor()
    {
        // Pointer is the default. The checks below only run when no editor window or picker is
        // open.
        currentCursor = EditorCursor.Pointer;
        if (!ShowNewConvoWindow && !ShowEditMenu && !ShowOpenConvoWindow && !ShowSaveWindow && !ShowNewNodeMenu && !ShowOverwriteConfirmation && !ShowActionMenu && !ShowActionNameMenu && !ShowSpeakerMenu && !ShowNodeEditor && !ShowInventoryMenu && !ShowDeleteConfirmation)
        {
            RaycastHit hit;
            // A ray from the main camera through the mouse, 1000 units long. Hitting a line or a
            // peg shows the hand cursor.
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 1000f))
            {
                if (hit.transform.GetComponent<LineRenderer>() || hit.transform.GetComponent<ConvoEditorPeg>())
                {
                    currentCursor = EditorCursor.Useable;
                }
            }

            // A pending Start or Continue selection also shows the hand cursor, even away from any
            // line.
            if (ConversationEditorInputController.nodeTypeSelection != NodeTypeSelection.None)
            {
                currentCursor = EditorCursor.Useable;
            }
        }

        GUI.depth = 0;
        switch (currentCursor)
        {
            case EditorCursor.Pointer:
                // Event.current.mousePosition is already in GUI space, so the texture is placed
                // without flipping, then shifted by the offset.
                GUI.DrawTexture(new Rect(Event.current.mousePosition.x - pointerCursorOffset.x, Event.current.mousePosition.y - pointerCursorOffset.y, PointerCursor.width, PointerCursor.height), PointerCursor);
                break;
            case EditorCursor.Useable:
                GUI.DrawTexture(new Rect(Event.current.mousePosition.x - useCursorOffset.x, Event.current.mousePosition.y - useCursorOffset.y, HandCursor.width, HandCursor.height), HandCursor);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Both buttons set the type on ConversationEditor and rebuild NodeTypes. These lists must
    /// match the ones in OpenConvoWindow and the index branches in NewNode.
    /// </summary>
    private void ChangeConversationType(int WindowID)
    {
        if (GUI.Button(new Rect(Screen.width / 4 - 100, Screen.height / 4 - 50, 200, 50), "Cutscene"))
        {
            ConversationEditor.m_singleton.SetConversationType(ConversationType.Cutscene);
            ShowConversationTypeMenu = false;
            NodeTypes = new string[7];
            NodeTypes[0] = "Dialogue";
            NodeTypes[1] = "Item";
            NodeTypes[2] = "Quest";
            NodeTypes[3] = "Animation";
            NodeTypes[4] = "Status";
            NodeTypes[5] = "Choice";
            NodeTypes[6] = "Bias";
        }
        if (GUI.Button(new Rect(Screen.width / 4 - 100, Screen.height / 4, 200, 50), "Dialogue"))
        {
            ConversationEditor.m_singleton.SetConversationType(ConversationType.Dialogue);
            ShowConversationTypeMenu = false;
            NodeTypes = new string[13];
            NodeTypes[0] = "Dialogue";
            NodeTypes[1] = "Item";
            NodeTypes[2] = "Quest";
            NodeTypes[3] = "Animation";
            NodeTypes[4] = "Status";
            NodeTypes[5] = "Choice";
            NodeTypes[6] = "Bias";
            NodeTypes[7] = "Boss";
            NodeTypes[8] = "Data";
            NodeTypes[9] = "CriticalBiasState";
            NodeTypes[10] = "Wolfram";
            NodeTypes[11] = "CriticalBias";
            NodeTypes[12] = "BiasEvent";
        }
        // The window is Screen.width/2 wide, so this puts the close button 35 pixels in from its
        // right edge.
        if (GUI.Button(new Rect(Screen.width / 2 - 35, 2, 30, 15), "X"))
        {
            CloseAllWindows();
        }
    }

    /// <summary>
    /// The base folder that directory paths are relative to. Its length is cut from each DirPath to
    /// make SelectedDirectoryPath.
    /// </summary>
    private string GetDirName()
    {
        if (Application.isEditor)
        {
            return "Assets/Resources/";
        }

        return SaveSystem._FileLocation;
    }

    #region static functions

    /// <summary>
    /// Turns an objective's position in the file into a chapter number and a position inside that
    /// chapter, using the running totals. The indices argument is replaced by a new array, so the
    /// caller's array is never changed.
    /// </summary>
    public static int[] GetObjectiveSelectedIndex(string objectiveName, int[] indices)
    {
        indices = new int[2];
        indices[0] = 0;
        indices[1] = 0;
        foreach (string check in m_singleton.objectives)
        {
            if (check.Equals(objectiveName))
            {
                // Moves forward through chapters while the flat index lies at or past a chapter's
                // total. With totals 2 and 3, the third line (flat index 2) passes chapter 0 and
                // stops in chapter 1.
                while (indices[1] >= (m_singleton.chapterSizes[indices[0]]))
                {
                    indices[0]++;
                }

                // Subtracts the previous chapter's total to get the position inside the chapter:
                // in the example, 2-2 gives 0, so the result is chapter 1, entry 0.
                if (indices[0] != 0)
                {
                    indices[1] -= m_singleton.chapterSizes[indices[0] - 1];
                }
                return indices;
            }

            indices[1]++;
        }

        // A name that is not found gives chapter 0, entry 0, the same as the first objective.
        indices[0] = 0;
        indices[1] = 0;

        return indices;
    }

    /// <summary>
    /// The flat position of the objective in the file lines. A name that is not found gives 0, the
    /// same as the first line.
    /// </summary>
    public static int GetObjectiveSelectedIndex(string objectiveName)
    {
        int objectiveIndex = 0;
        foreach (string check in m_singleton.objectives)
        {
            if (check.Equals(objectiveName))
            {
                return objectiveIndex;
            }
            objectiveIndex++;
        }

        return 0;
    }
    #endregion
}
