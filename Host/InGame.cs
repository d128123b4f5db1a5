// The start: the in-game UI of a level scene, laid out as a level's scene file holds it: the "UIManager" root with the
// InGameCanvas (it enables itself) and every in-game UI controller, with the widgets their code uses, the prefabs they
// instantiate, the animator states and events they rely on, and the buttons wired in the inspector. Art is a blank
// placeholder.
using BriveNex.UI;
using SVGImporter;
using TMPro;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	/// <summary>
	/// Builds the in-game UI under the UI root. Each method adds one controller to the canvas,
	/// creates its widgets and prefabs, and stores them in the controller's private fields by name,
	/// so every field string must match the controller's field exactly.
	/// </summary>
	public static class InGame
	{
		public static UIManager Canvas()
		{
			// Every controller, and the popup and fade that Scenes adds at the end, hangs under
			// this one root. Activating it last returns the UIManager that the level uses.
			Transform root = Scenes.UIRoot();
			InGameCanvas canvas = Build.Canvas<InGameCanvas>(root, true);
			Hud(canvas);
			Notifications(canvas);
			Inventory(canvas);
			CutsceneOverlay(canvas);
			Goals(canvas);
			Almanac(canvas);
			Options(canvas);
			Conversation(canvas);
			BiasIncident(canvas);
			InternalDialogue(canvas);
			FullscreenOverlay(canvas);
			OptionPopup(canvas);
			MissionComplete(canvas);
			Scenes.Popup(canvas);
			Scenes.Fade(canvas);
			return Scenes.Activate(root);
		}

		static void Hud(UICanvas canvas)
		{
			InGameHUDUIController hud = Build.Controller<InGameHUDUIController>(canvas);
			Transform c = Build.Container(hud);
			// Each HUD button is both stored in its field and given the HUD's matching handler as
			// its click action.
			Build.Set(hud, "_goalsButton", Build.Button(c, "Goals", "GOALS", hud.OnGoalsSelected));
			Build.Set(hud, "_almanacButton", Build.Button(c, "Almanac", "ALMANAC", hud.OnAlmanacSelected));
			Build.Set(hud, "_optionsButton", Build.Button(c, "Options", "OPTIONS", hud.OnOptionsSelected));
		}

		/// <summary>The three places a notification shows in, and the hidden pool of notifications (six: a conversation
		/// can queue four while one shows). A notification plays Fade_In and at its end hands itself back (animation event
		/// OnNotificationEnded).</summary>
		static void Notifications(UICanvas canvas)
		{
			InGameNotificationUIController notifications = Build.Controller<InGameNotificationUIController>(canvas);
			Transform c = Build.Container(notifications);
			// The three anchor transforms are where the controller places a notification that is
			// shown.
			Build.Set(notifications, "_upperLeft", Build.Child(c, "Upper Left").transform);
			Build.Set(notifications, "_upperMiddle", Build.Child(c, "Upper Middle").transform);
			Build.Set(notifications, "_upperRight", Build.Child(c, "Upper Right").transform);
			Transform pool = Build.Child(c, "Pool", false).transform;
			Build.Set(notifications, "_pool", pool);
			// Every notification holds a back-reference to the controller. The animation event
			// calls OnNotificationEnded on the notification's own object, at 4 seconds, which is
			// the end of the Fade_In state.
			for (int i = 0; i < 6; i++)
			{
				Notification notification = Build.Add<Notification>(pool, "Notification " + (i + 1));
				Animator animator = notification.gameObject.AddComponent<Animator>();
				EngineHost.AddAnimatorState(animator, "Idle", 0f);
				EngineHost.AddAnimatorState(animator, "Fade_In", 4f, events: new[] { Build.Event(4f, "OnNotificationEnded") });
				Build.Set(notification, "_notificationController", notifications);
				Build.Set(notification, "_animator", animator);
				Build.Set(notification, "_text", Build.Text(notification.transform, "Text"));
			}
		}

		/// <summary>Items are instantiated into the container; its canvas group hides them during cutscenes.</summary>
		static void Inventory(UICanvas canvas)
		{
			InGameInventoryItemsUIController inventory = Build.Controller<InGameInventoryItemsUIController>(canvas);
			// The canvas group sits on the container that items go into, so fading or blocking it
			// covers every item at once.
			Build.Set(inventory, "_inventoryCanvas", Build.Container(inventory).gameObject.AddComponent<CanvasGroup>());
			// The prefab carries both an SVG icon slot and a raster icon slot, plus 0.5-second in
			// and out states.
			Build.Set(inventory, "_inventoryItemPrefab", EngineHost.Prefab("InventoryItem", go =>
			{
				InventoryItem item = go.AddComponent<InventoryItem>();
				Animator animator = go.AddComponent<Animator>();
				EngineHost.AddAnimatorState(animator, "Idle", 0f);
				EngineHost.AddAnimatorState(animator, "ItemIn", 0.5f);
				EngineHost.AddAnimatorState(animator, "ItemOff", 0.5f);
				Build.Set(item, "_animator", animator);
				Build.Set(item, "_icon", Build.Add<SVGImage>(go.transform, "Icon"));
				Build.Set(item, "_rasterIcon", Build.Add<Image>(go.transform, "Raster Icon"));
			}));
		}

		/// <summary>The cutscene bars. The on triggers enter "cutscene-overlay-on", held until an off trigger; the off triggers
		/// enter "cutscene-overlay-off", ending in the first state of that name.</summary>
		static void CutsceneOverlay(UICanvas canvas)
		{
			CutsceneOverlayUIController overlay = Build.Controller<CutsceneOverlayUIController>(canvas);
			Build.Add<Image>(Build.Container(overlay), "Top Bar");
			Build.Add<Image>(Build.Container(overlay), "Bottom Bar");
			Animator animator = overlay.gameObject.AddComponent<Animator>();
			// This state is added first and has no trigger, so the overlay starts with the bars
			// off. Both off triggers end in a state of this name.
			EngineHost.AddAnimatorState(animator, "cutscene-overlay-off", 0f);
			// An infinite length keeps the bars shown until an off trigger arrives. The normal
			// trigger and the immediate trigger enter the same named state.
			EngineHost.AddAnimatorState(animator, "cutscene-overlay-on", float.PositiveInfinity, trigger: "Cutscene_Overlay_On");
			EngineHost.AddAnimatorState(animator, "cutscene-overlay-on", float.PositiveInfinity, trigger: "Cutscene_Overlay_On_Immediate");
			// The normal off takes half a second, while Off_Immediate has zero length.
			EngineHost.AddAnimatorState(animator, "cutscene-overlay-off", 0.5f, trigger: "Cutscene_Overlay_Off");
			EngineHost.AddAnimatorState(animator, "cutscene-overlay-off", 0f, trigger: "Cutscene_Overlay_Off_Immediate");
			Build.Set(overlay, "_animator", animator);
		}

		/// <summary>The goal list: objective elements placed in the list, hidden by Init until used.</summary>
		static void Goals(UICanvas canvas)
		{
			InGameGoalsUIController goals = Build.Controller<InGameGoalsUIController>(canvas);
			Transform list = Build.Child(Build.Container(goals), "Objectives").transform;
			// The number of elements built here caps how many objectives the list can show.
			for (int i = 0; i < 6; i++)
			{
				ObjectiveElement element = Build.Add<ObjectiveElement>(list, "Objective " + (i + 1));
				Toggle check = element.gameObject.AddComponent<Toggle>();
				// The player cannot tick the checkmark; only the controller changes it through
				// _toggle.
				check.interactable = false;
				Build.Set(element, "_toggle", check);
				Build.Set(element, "_objectiveText", Build.Text(element.transform, "Text"));
			}
			Build.Set(goals, "m_objectiveListParent", list);
		}

		/// <summary>The almanac: the list of encountered biases (a button prefab each), a bias with its examples, and its
		/// resources. Back and close hide the window they are in, as wired in the inspector.</summary>
		static void Almanac(UICanvas canvas)
		{
			// A single example prefab is shared by the bias window and the resources window.
			GameObject example = EngineHost.Prefab("InGameExample", go => Build.Set(go.AddComponent<InGameExample>(), "_description", Build.Text(go.transform, "Text")));

			AlmanacListUIController list = Build.Controller<AlmanacListUIController>(canvas);
			Transform c = Build.Container(list);
			Build.Set(list, "_noBiasesMessage", Build.Text(c, "No Biases", "No biases encountered yet.").gameObject);
			Build.Set(list, "_almanacListTransform", Build.Child(c, "Biases").transform);
			Build.Set(list, "_almanacButtonPrefab", EngineHost.Prefab("AlmanacButton", go =>
			{
				AlmanacButton almanacButton = go.AddComponent<AlmanacButton>();
				Button button = Build.Button(go.transform, "Button", "", almanacButton.OnClick);
				Build.Set(almanacButton, "_button", button);
				Build.Set(almanacButton, "_textField", Build.Label(button));
			}));

			AlmanacListItemUIController item = Build.Controller<AlmanacListItemUIController>(canvas);
			c = Build.Container(item);
			Build.Set(item, "_biasHeader", Build.Text(c, "Header"));
			Build.Set(item, "_biasDescription", Build.Text(c, "Description"));
			Build.Set(item, "_exampleContainerTransform", Build.Child(c, "Examples").transform);
			Build.Set(item, "_inGameExamplePrefab", example);
			Button resources = Build.Button(c, "Resources", "RESOURCES", item.OnResourcesSelected);
			// AddIntPersistentListener stores the call in the button's serialized onClick, as the
			// inspector would, and it comes from UnityEditor. HideController receives the window's
			// own enum value as an int.
			UnityEventTools.AddIntPersistentListener(resources.onClick, item.HideController, (int)UIControllerTypes.AlmanacListItemUIController);
			Button back = Build.Button(c, "Back", "BACK", item.OnBackSelected);
			UnityEventTools.AddIntPersistentListener(back.onClick, item.HideController, (int)UIControllerTypes.AlmanacListItemUIController);

			AlmanacResourcesUIController references = Build.Controller<AlmanacResourcesUIController>(canvas);
			c = Build.Container(references);
			Build.Set(references, "_header", Build.Text(c, "Header"));
			Build.Set(references, "_resourcesParentTransform", Build.Child(c, "Resources").transform);
			Build.Set(references, "_inGameExamplePrefab", example);
			back = Build.Button(c, "Back", "BACK", references.OnBackSelected);
			UnityEventTools.AddIntPersistentListener(back.onClick, references.HideController, (int)UIControllerTypes.AlmanacResourcesUIController);
			Button close = Build.Button(c, "Close", "X", references.OnCloseSelected);
			UnityEventTools.AddIntPersistentListener(close.onClick, references.HideController, (int)UIControllerTypes.AlmanacResourcesUIController);
		}

		static void Options(UICanvas canvas)
		{
			InGameOptionsUIController options = Build.Controller<InGameOptionsUIController>(canvas);
			Transform c = Build.Container(options);
			Build.Set(options, "_musicSlider", Build.Add<Slider>(c, "Music"));
			Build.Set(options, "_soundSlider", Build.Add<Slider>(c, "Sound"));
			Build.Set(options, "_voiceSlider", Build.Add<Slider>(c, "Voice"));
			Build.Set(options, "_pathfinderToggle", LabelledToggle(c, "Pathfinder", "SHOW PATH"));
			Build.Set(options, "_qualityToggle", LabelledToggle(c, "Quality", "HIGH QUALITY"));
			// The quit button gets no click handler here; the controller only receives it through
			// _quitButton.
			Build.Set(options, "_quitButton", Build.Button(c, "Quit", "QUIT TO MAIN MENU"));
		}

		/// <summary>The conversation: the chat window (portrait, line, choices, next) and the item window of an item
		/// challenge.</summary>
		static void Conversation(UICanvas canvas)
		{
			InGameConversationUIController conversation = Build.Controller<InGameConversationUIController>(canvas);
			Transform c = Build.Container(conversation);
			Transform chat = Build.Child(c, "Chat Window").transform;
			Build.Set(conversation, "_chatWindow", chat.gameObject);
			Build.Set(conversation, "_portrait", Build.Add<Image>(chat, "Portrait"));
			Build.Set(conversation, "_chatBubbleSwoosh", Build.Add<Image>(chat, "Chat Bubble Swoosh").gameObject);
			Build.Set(conversation, "_dialog", Build.Text(chat, "Dialog"));
			// Four choice buttons share one handler. The buttons and their texts come back as two
			// arrays that are stored in matching fields.
			Button[] choices = Build.Buttons(chat, "Choice", 4, conversation.OnOptionButtonClicked, out TextMeshProUGUI[] choiceTexts);
			Build.Set(conversation, "_choiceButtons", choices);
			Build.Set(conversation, "_choicesText", choiceTexts);
			Build.Set(conversation, "_nextButton", Build.Button(chat, "Next", "NEXT"));
			GameObject itemWindow = Build.Child(c, "Item Window");
			Build.Set(conversation, "_itemWindow", itemWindow);
			Transform items = Build.Child(itemWindow.transform, "Items").transform;
			Build.Set(conversation, "_itemParent", items);
			// Four item slots are built. Each button calls the OnButtonClicked of its own element,
			// and the button's label becomes that element's text field.
			for (int i = 0; i < 4; i++)
			{
				ItemElement element = Build.Add<ItemElement>(items, "Item " + (i + 1));
				Build.Set(element, "m_textField", Build.Label(Build.Button(element.transform, "Button", "", element.OnButtonClicked)));
			}
		}

		/// <summary>The critical-bias quiz: a toggle per bias definition in one group.</summary>
		static void BiasIncident(UICanvas canvas)
		{
			InGameBiasIncidentUIController incident = Build.Controller<InGameBiasIncidentUIController>(canvas);
			Transform c = Build.Container(incident);
			Build.Set(incident, "_incidentDescription", Build.Text(c, "Incident"));
			Build.Set(incident, "_biasDescriptionTitle", Build.Text(c, "Bias Title"));
			Build.Set(incident, "_biasDescription", Build.Text(c, "Bias Description"));
			ToggleGroup group = Build.Add<ToggleGroup>(c, "Biases");
			// With switch-off allowed, no bias has to be selected, so the quiz can start with
			// every toggle off.
			group.allowSwitchOff = true;
			Build.Set(incident, "_toggleGroup", group);
			Build.Set(incident, "_biasIncidentListTransform", group.transform);
			// One toggle is built per entry in Content.BiasNames, so the list grows or shrinks
			// with that table.
			for (int i = 0; i < Content.BiasNames.Length; i++)
			{
				Toggle toggle = LabelledToggle(group.transform, "Bias " + (i + 1), "");
				toggle.group = group;
				BiasToggle biasToggle = toggle.gameObject.AddComponent<BiasToggle>();
				Build.Set(biasToggle, "_toggle", toggle);
				// The search includes inactive children and finds the Label text that
				// LabelledToggle created.
				Build.Set(biasToggle, "_description", toggle.GetComponentInChildren<TextMeshProUGUI>(true));
			}
			// Select is only stored for the controller, while Close is only wired to
			// OnBiasIncidentClosed and is not stored.
			Build.Set(incident, "_selectBiasButton", Build.Button(c, "Select", "SELECT"));
			Build.Button(c, "Close", "X", incident.OnBiasIncidentClosed);
		}

		static void InternalDialogue(UICanvas canvas)
		{
			InGameConversationInternalDialogueController thought = Build.Controller<InGameConversationInternalDialogueController>(canvas);
			Transform c = Build.Container(thought);
			Build.Set(thought, "_dialog", Build.Text(c, "Dialog"));
			// Next is stored without a handler; the controller reaches it through _nextButton.
			Build.Set(thought, "_nextButton", Build.Button(c, "Next", "NEXT"));
		}

		static void FullscreenOverlay(UICanvas canvas)
		{
			FullscreenOverlayUIController fullscreen = Build.Controller<FullscreenOverlayUIController>(canvas);
			Transform c = Build.Container(fullscreen);
			Build.Set(fullscreen, "_overlayImage", Build.Add<Image>(c, "Image"));
			// As in the internal dialogue, Next is handed over through its field only.
			Build.Set(fullscreen, "_nextButton", Build.Button(c, "Next", "NEXT"));
		}

		/// <summary>The popup of a world object: its name and up to three options, each button wired to its index.</summary>
		static void OptionPopup(UICanvas canvas)
		{
			InGameOptionPopupUIController popup = Build.Controller<InGameOptionPopupUIController>(canvas);
			Transform c = Build.Container(popup);
			Build.Set(popup, "_headerText", Build.Text(c, "Header"));
			// Three option buttons share OnButtonClicked, and their texts are stored in the
			// parallel _optionText field.
			Button[] buttons = Build.Buttons(c, "Option", 3, popup.OnButtonClicked, out TextMeshProUGUI[] texts);
			Build.Set(popup, "_optionButtons", buttons);
			Build.Set(popup, "_optionText", texts);
			// The close button is stored for the controller and has no handler here.
			Build.Set(popup, "_closeButton", Build.Button(c, "Close", "X"));
		}

		/// <summary>The chapter's results: rows for the bias examples and the secret objectives.</summary>
		static void MissionComplete(UICanvas canvas)
		{
			MissionCompleteUIController complete = Build.Controller<MissionCompleteUIController>(canvas);
			Transform c = Build.Container(complete);
			Build.Set(complete, "_header", Build.Text(c, "Header"));
			Build.Set(complete, "_time", Build.Text(c, "Time"));
			// Six rows are built for bias encounters and four for achievements. The achievements
			// field name is spelled exactly as the controller declares it.
			Build.Set(complete, "_biasEncountersParent", AchievementRows(c, "Bias Encounters", 6));
			Build.Set(complete, "_achievementsAquiredParent", AchievementRows(c, "Achievements", 4));
			Build.Set(complete, "_quitButton", Build.Button(c, "Quit", "MAIN MENU"));
			Button next = Build.Button(c, "Next", "NEXT CHAPTER");
			Build.Set(complete, "_nextButton", next);
			// The label of the Next button is stored separately, so the controller can change its
			// text without searching for it.
			Build.Set(complete, "_nextButtonText", Build.Label(next));
		}

		/// <summary>
		/// Returns the parent of the rows, which is what the controller's fields expect. Each row
		/// has a title, a description and a stroke image.
		/// </summary>
		static Transform AchievementRows(Transform parent, string name, int count)
		{
			Transform list = Build.Child(parent, name).transform;
			for (int i = 0; i < count; i++)
			{
				AchievementToggle row = Build.Add<AchievementToggle>(list, "Row " + (i + 1));
				Build.Set(row, "_title", Build.Text(row.transform, "Title"));
				Build.Set(row, "_description", Build.Text(row.transform, "Description"));
				Build.Set(row, "_stroke", Build.Add<Image>(row.transform, "Stroke").gameObject);
			}
			return list;
		}

		/// <summary>
		/// The label is a text child named "Label" under the toggle. That is where BiasIncident
		/// looks when it finds a bias toggle's description.
		/// </summary>
		static Toggle LabelledToggle(Transform parent, string name, string label)
		{
			Toggle toggle = Build.Add<Toggle>(parent, name);
			Build.Text(toggle.transform, "Label", label);
			return toggle;
		}
	}
}
