// The start: the game's scenes, built in code as their scene files lay them out, and registered by the names the game
// loads: "Main Game" (the bootstrap, first in build order), "Main Menu", "GameOver" and the sample chapters' levels.
using System;
using BriveNex.UI;
using SVGImporter;
using TMPro;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace Host
{
	public static class Scenes
	{
		public const string First = "Main Game";

		public static void Register()
		{
			EngineHost.DefineLayer(8, "Gameplay");
			EngineHost.DefineLayer(9, "Design");
			EngineHost.DefineLayer(10, "Nav System");
			Content.Create();
			EngineHost.RegisterScene("Main Game", MainGame);
			EngineHost.RegisterScene("Main Menu", MainMenu);
			EngineHost.RegisterScene("GameOver", GameOver);
			EngineHost.RegisterScene(EditorScene.Name, EditorScene.Build);
			// Tools.QuestChecker runs before MainGame, so the "Quest Checker" object is created
			// ahead of "Managers" and comes first in the hierarchy. The rest of the scene is the
			// same bootstrap as "Main Game".
			EngineHost.RegisterScene(Tools.QuestCheckerScene, () => { Tools.QuestChecker(); MainGame(); });
			EngineHost.RegisterScene(InputExampleScene.Name, InputExampleScene.Build);
			for (int i = 0; i < Content.Chapters.Length; i++)
			{
				// Each iteration copies the index into its own local, because the lambda captures
				// variables and a C# for-loop variable is shared across iterations. Without the
				// copy, every chapter scene would build with the final value; with three chapters,
				// all of them would call Level.Build(3).
				int chapter = i;
				EngineHost.RegisterScene(Content.Chapters[i].level, () => Level.Build(chapter));
			}
		}

		/// <summary>The bootstrap: the persistent managers on one root object, and GoToMainMenu.</summary>
		static void MainGame()
		{
			// Every persistent manager goes on this single root object, so any of them can find
			// another with GetComponent on the same object.
			var managers = new GameObject("Managers");
			QuestManager quests = managers.AddComponent<QuestManager>();
			quests.questPrefabs.AddRange(Content.QuestPrefabs);
			// The same marker prefab serves as the notification for both plain and interactable
			// important quest objects.
			quests.m_importantQuestObjectNotification = Content.QuestMarker;
			quests.m_importantQuestInteractableObjectNotification = Content.QuestMarker;
			managers.AddComponent<CharacterManager>();
			MusicManager sounds = managers.AddComponent<MusicManager>();
			sounds.objectiveStartedClip = Build.Clip("Objective Started", 1f);
			sounds.objectiveCompletedClip = Build.Clip("Objective Completed", 1f);
			sounds.biasClip = Build.Clip("Bias Found", 1f);
			managers.AddComponent<ConversationSystem>();
			managers.AddComponent<BiasManager>().mBiasDefinitions.AddRange(Content.BiasDefinitions);
			// GetComponent returns the BiasManager that AddComponent created on the line above, so
			// both settings land on the same instance.
			managers.GetComponent<BiasManager>().m_characterBiasAlertGameObjectPrefab = Biases.Alert();
			// These managers are added by type in this listed order, with no fields set, so each
			// one runs with its inspector defaults.
			foreach (Type type in new[] { typeof(BiasEventManager), typeof(StateManager), typeof(SaveSystem),
				typeof(InventoryManager), typeof(WaypointManager), typeof(MetricsManager), typeof(QualityManager), typeof(GoToMainMenu) })
				managers.AddComponent(type);
		}

		static Camera MainCamera()
		{
			Camera camera = new GameObject("Main Camera").AddComponent<Camera>();
			// The "MainCamera" tag is what Camera.main looks up. The EventSystem created next is
			// what lets the UI buttons receive pointer input.
			camera.tag = "MainCamera";
			new GameObject("EventSystem").AddComponent<EventSystem>();
			return camera;
		}

		/// <summary>The UI root, inactive until its canvases are built, so that UIManager wakes up with them.</summary>
		internal static Transform UIRoot()
		{
			var root = new GameObject("UIManager");
			root.SetActive(false);
			return root.transform;
		}

		internal static UIManager Activate(Transform root)
		{
			// UIManager is added while the root is still inactive. Activating the root on the next
			// line wakes it together with the canvases that were already built beneath it. Every
			// canvas must therefore be built between UIRoot and this call.
			UIManager manager = root.gameObject.AddComponent<UIManager>();
			root.gameObject.SetActive(true);
			return manager;
		}

		static void MainMenu()
		{
			MainCamera();
			Transform root = UIRoot();
			TitleCanvas canvas = Build.Canvas<TitleCanvas>(root, false);

			TitleNavUIController nav = Build.Controller<TitleNavUIController>(canvas);
			Transform c = Build.Container(nav);
			Build.Set(nav, "_logo", Build.Add<SVGImage>(c, "Logo"));
			// The facilitator guide logo is an empty SVGAsset made in memory, not loaded from
			// anything.
			Build.Set(nav, "_facilitatorGuideLogo", ScriptableObject.CreateInstance<SVGAsset>());
			Build.Set(nav, "_titleMusic", Build.Clip("Title Music", 120f));
			Build.Set(nav, "_newButton", Build.Button(c, "New Game", "NEW GAME", nav.OnNewGameClicked));
			Build.Set(nav, "_continueButton", Build.Button(c, "Continue", "CONTINUE", nav.OnContinueSelected));
			Button chapters = Build.Button(c, "Chapter Select", "CHAPTER SELECT");
			// Chapter Select gets two persistent int listeners. The first hides the title
			// navigation controller and the second shows the chapter select controller, and they
			// run in the order they were added. The Back button further down mirrors this pair in
			// reverse.
			UnityEventTools.AddIntPersistentListener(chapters.onClick, nav.HideController, (int)UIControllerTypes.TitleNavUIController);
			UnityEventTools.AddIntPersistentListener(chapters.onClick, nav.ShowController, (int)UIControllerTypes.TitleChapterSelectUIController);
			Build.Set(nav, "_chapterButton", chapters);
			Build.Set(nav, "_facilitatorGuideChapterButton", Build.Button(c, "Facilitator Guide Chapter", "GUIDE BY CHAPTER"));
			Build.Set(nav, "_facilitatorGuideBiasButton", Build.Button(c, "Facilitator Guide Bias", "GUIDE BY BIAS"));
			Build.Set(nav, "_quitButton", Build.Button(c, "Quit", "QUIT", nav.OnQuitSelected));

			BuildVersionUIController version = Build.Controller<BuildVersionUIController>(canvas);
			Build.Set(version, "appVersionAsset", Content.Version());
			Build.Set(version, "_text", Build.Text(Build.Container(version), "Version"));
			Build.Set(version, "_devButton", Build.Button(Build.Container(version), "Dev", ""));

			FacilitatorGuideChapterSelectUIController guide = Build.Controller<FacilitatorGuideChapterSelectUIController>(canvas);
			c = Build.Container(guide);
			Build.Set(guide, "_headerText", Build.Text(c, "Header"));
			var rows = new Transform[2];
			// Builds two rows of three guide buttons. Their names count through both rows as row *
			// 3 + i + 1, so row 1, column 2 becomes "Menu Button 6".
			for (int row = 0; row < rows.Length; row++)
			{
				rows[row] = Build.Child(c, "Row " + (row + 1)).transform;
				for (int i = 0; i < 3; i++)
				{
					FacilitatorGuideMenuButton menuButton = Build.Add<FacilitatorGuideMenuButton>(rows[row], "Menu Button " + (row * 3 + i + 1));
					Build.Set(menuButton, "_menuImage", Build.Add<Image>(menuButton.transform, "Picture"));
					Button button = Build.Button(menuButton.transform, "Button", "");
					// Passing true also searches inactive children, so the button's Image is found
					// whatever state the button is in.
					Build.Set(menuButton, "_buttonImage", button.GetComponentInChildren<Image>(true));
					Build.Set(menuButton, "_button", button);
					Build.Set(menuButton, "_buttonText", Build.Label(button));
				}
			}
			Build.Set(guide, "_rowParents", rows);
			Build.Set(guide, "_previousButton", Build.Button(c, "Previous", "PREVIOUS"));
			Build.Set(guide, "_nextButton", Build.Button(c, "Next", "NEXT"));
			Build.Set(guide, "_backButton", Build.Button(c, "Back", "BACK"));

			TitleChapterSelectUIController chapterSelect = Build.Controller<TitleChapterSelectUIController>(canvas);
			c = Build.Container(chapterSelect);
			Button back = Build.Button(c, "Back", "BACK");
			UnityEventTools.AddIntPersistentListener(back.onClick, chapterSelect.HideController, (int)UIControllerTypes.TitleChapterSelectUIController);
			UnityEventTools.AddIntPersistentListener(back.onClick, chapterSelect.ShowController, (int)UIControllerTypes.TitleNavUIController);
			Build.Set(chapterSelect, "_backButton", back);
			ScrollRect scroll = Build.Add<ScrollRect>(c, "Chapters");
			Build.Set(chapterSelect, "_levelScrollRect", scroll);
			Transform slides = Build.Child(scroll.transform, "Content").transform;
			HorizontalScrollSnap carousel = scroll.gameObject.AddComponent<HorizontalScrollSnap>();
			// The scroll rect's "Content" child is used three ways: as the carousel's screen
			// container, and as the controller's _slideParent on the line that sets it. Slides
			// placed there become the carousel's pages.
			carousel._screensContainer = slides;
			Button left = Build.Button(c, "Left Arrow", "<"), right = Build.Button(c, "Right Arrow", ">");
			carousel.PrevButton = left.gameObject;
			carousel.NextButton = right.gameObject;
			Build.Set(chapterSelect, "_leftArrow", left);
			Build.Set(chapterSelect, "_rightArrow", right);
			Build.Set(chapterSelect, "_carousel", carousel);
			Build.Set(chapterSelect, "_slideParent", slides);
			// The chapter slide prefab is built by this callback. It gives the slide a background
			// image, a header, a title and a Play button, each stored on the LevelSelectSlide.
			Build.Set(chapterSelect, "_slideObject", EngineHost.Prefab("Chapter Slide", go =>
			{
				LevelSelectSlide slide = go.AddComponent<LevelSelectSlide>();
				Build.Set(slide, "_backgroundImage", Build.Add<Image>(go.transform, "Background"));
				Build.Set(slide, "_levelHeader", Build.Text(go.transform, "Header"));
				Build.Set(slide, "_levelTitle", Build.Text(go.transform, "Title"));
				Build.Set(slide, "_playButton", Build.Button(go.transform, "Play", "PLAY"));
			}));

			TitleOptionsUIController options = Build.Controller<TitleOptionsUIController>(canvas, true);
			Build.Button(Build.Container(options), "Clear Save Data", "CLEAR SAVE DATA", options.OnClearDataSelected);
			Build.Button(Build.Container(options), "Credits", "CREDITS", options.OnCreditsSelected);

			CreditsUIController credits = Build.Controller<CreditsUIController>(canvas);
			Animator animator = credits.gameObject.AddComponent<Animator>();
			EngineHost.AddAnimatorState(animator, "Idle", 0f);
			// Display_Credits lasts 20 seconds, and its one event fires OnCreditsComplete at 20
			// seconds, which is the very end of the state.
			EngineHost.AddAnimatorState(animator, "Display_Credits", 20f, events: new[] { Build.Event(20f, "OnCreditsComplete") });
			Build.Set(credits, "_animator", animator);
			Build.Set(credits, "_creditsMusic", Build.Clip("Credits Music", 60f));
			Build.Set(credits, "_titleMusic", Build.Clip("Title Music", 120f));
			Build.Text(Build.Container(credits), "Credits", "CREDITS - A game about cognitive biases");

			OutroUIController outro = Build.Controller<OutroUIController>(canvas);
			string[] epilogue = { "Every choice you made was shaped by what you expected to see.", "Noticing a bias is the first step to undoing it.", "Thank you for playing." };
			var texts = new TextMeshProUGUI[epilogue.Length];
			var voices = new System.Collections.Generic.List<AudioClip>();
			// Each epilogue line gets a text and a 3-second voice clip at the same index. With
			// three lines this yields "Epilogue 1" to "Epilogue 3" and "Epilogue VO 1" to
			// "Epilogue VO 3".
			for (int i = 0; i < epilogue.Length; i++)
			{
				texts[i] = Build.Text(Build.Container(outro), "Epilogue " + (i + 1), epilogue[i]);
				voices.Add(Build.Clip("Epilogue VO " + (i + 1), 3f));
			}
			Build.Set(outro, "_textFields", texts);
			Build.Set(outro, "m_epilogueVO", voices);
			Build.Set(outro, "_creditsMusic", Build.Clip("Credits Music", 60f));

			InGameIntroSlidesController intro = Build.Controller<InGameIntroSlidesController>(canvas);
			animator = intro.gameObject.AddComponent<Animator>();
			EngineHost.AddAnimatorState(animator, "Idle", 0f);
			// Both the 1.5-second intro state and the 0.1-second skip state call OnIntroAnimation
			// at their last moment. Either path therefore ends in the same callback.
			EngineHost.AddAnimatorState(animator, "intro", 1.5f, events: new[] { Build.Event(1.5f, "OnIntroAnimation") });
			EngineHost.AddAnimatorState(animator, "skip", 0.1f, events: new[] { Build.Event(0.1f, "OnIntroAnimation") });
			intro.gameObject.AddComponent<AudioSource>();
			string[] howToPlay = { "Click the ground to walk; click a person to talk.", "Spot the biases in what people say, and name them." };
			var slideObjects = new GameObject[howToPlay.Length];
			var clips = new AudioClip[howToPlay.Length];
			// Each how-to-play slide pairs with a 4-second clip at the same index in _audioClips.
			for (int i = 0; i < howToPlay.Length; i++)
			{
				slideObjects[i] = Build.Child(Build.Container(intro), "How To Play " + (i + 1), false);
				Build.Text(slideObjects[i].transform, "Text", howToPlay[i]);
				clips[i] = Build.Clip("How To Play VO " + (i + 1), 4f);
			}
			Build.Button(Build.Container(intro), "Skip", "SKIP", intro.OnPlayerSkip);
			Build.Set(intro, "_howToPlayContainers", slideObjects);
			Build.Set(intro, "_audioClips", clips);

			// The popup and the fade overlay go on last, before Activate. The Title object is
			// created only after the UIManager exists, so it is handed a live manager.
			Popup(canvas);
			Fade(canvas);
			UIManager manager = Activate(root);
			Build.Set(new GameObject("Title").AddComponent<Title>(), "_uiManager", manager);
		}

		/// <summary>
		/// Shared by scenes that need the generic popup. The confirm and cancel buttons start with
		/// empty labels, and their label components are stored so the text can be set later.
		/// </summary>
		internal static void Popup(UICanvas canvas)
		{
			InGameGenericPopupUIController popup = Build.Controller<InGameGenericPopupUIController>(canvas);
			Transform c = Build.Container(popup);
			Build.Set(popup, "_headerText", Build.Text(c, "Header"));
			Build.Set(popup, "_bodyText", Build.Text(c, "Body"));
			Button confirm = Build.Button(c, "Confirm", "", popup.HandleConfirmButtonClick);
			Build.Set(popup, "_confirmButton", confirm);
			Build.Set(popup, "_confirmButtonText", Build.Label(confirm));
			Button cancel = Build.Button(c, "Cancel", "", popup.HandleCancelButtonClick);
			Build.Set(popup, "_cancelButton", cancel);
			Build.Set(popup, "_cancelButtonText", Build.Label(cancel));
			Build.Set(popup, "_closeButton", Build.Button(c, "Close", "X", popup.HandleCloseButtonClick));
		}

		internal static void Fade(UICanvas canvas)
		{
			InGameFadeOverlayUIController fade = Build.Controller<InGameFadeOverlayUIController>(canvas);
			// The fade controller gets a single full Image named "Overlay" inside its container.
			Build.Set(fade, "_overlayImage", Build.Add<Image>(Build.Container(fade), "Overlay"));
		}

		/// <summary>
		/// Follows the same order as MainMenu: camera, inactive UI root, canvas and controllers,
		/// then the fade, then Activate.
		/// </summary>
		static void GameOver()
		{
			MainCamera();
			Transform root = UIRoot();
			GameOverCanvas canvas = Build.Canvas<GameOverCanvas>(root, true);
			GameOverUIController gameOver = Build.Controller<GameOverUIController>(canvas);
			Transform c = Build.Container(gameOver);
			Build.Text(c, "Title", "GAME OVER");
			Build.Set(gameOver, "m_music", Build.Clip("Game Over Music", 60f));
			Build.Set(gameOver, "m_continueButton", Build.Button(c, "Continue", "CONTINUE"));
			Build.Set(gameOver, "m_quitButton", Build.Button(c, "Quit", "QUIT"));
			Fade(canvas);
			Activate(root);
			// "Jamal" is created outside the UI root with an Animator added before the Character
			// component.
			var jamal = new GameObject("Jamal");
			jamal.AddComponent<Animator>();
			jamal.AddComponent<Character>();
		}
	}
}
