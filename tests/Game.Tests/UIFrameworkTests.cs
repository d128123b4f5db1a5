/*
 * Builds UI hierarchies by hand, as the scenes hold them, and drives UIManager, the canvases and
 * the controllers through their generic show and hide calls and their int entry points. Set writes
 * private serialized fields by reflection, AddCanvas and AddController build the objects, and
 * Canvases assembles the shared setup under a root that is kept inactive until every field is set.
 * Further tests cover a popup's string-table text, the clearing of leftover children, the
 * Joystick's reported offset and DraggableUIScript's dragging.
 */
using System.Reflection;
using BriveNex.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class UIFrameworkTests : GameTest
	{
		// A serialized private field, set as the inspector would.
		static void Set<TDeclaring>(TDeclaring target, string field, object value)
		{
			// The declaring type is named explicitly because GetField with NonPublic does not
			// return private fields declared on a base class; a wrong name makes GetField return
			// null and SetValue throw.
			typeof(TDeclaring).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
		}

		static T AddCanvas<T>(GameObject manager, bool authoredActive, bool startActive) where T : UICanvas
		{
			var go = new GameObject(typeof(T).Name);
			// authoredActive is the canvas object's state as saved in a scene; it stays separate
			// from the _canvasStartActive flag set below.
			go.SetActive(authoredActive);
			go.transform.SetParent(manager.transform);
			T canvas = go.AddComponent<T>();
			Set<UICanvas>(canvas, "_canvasStartActive", startActive);
			return canvas;
		}

		// A controller under a canvas, its first child the container, authored hidden.
		static T AddController<T>(UICanvas canvas, bool startActive) where T : UIController
		{
			var go = new GameObject(typeof(T).Name);
			go.transform.SetParent(canvas.transform);
			var container = new GameObject("Container");
			// The container is added before the controller component and before any other child,
			// so Container can find it at index 0.
			container.SetActive(false);
			container.transform.SetParent(go.transform);
			T controller = go.AddComponent<T>();
			Set<UIController>(controller, "_containerStartActive", startActive);
			return controller;
		}

		/// <summary>
		/// Index 0 holds only because AddController adds the container first; widgets such as
		/// buttons go under the container, not beside it.
		/// </summary>
		static GameObject Container(UIController controller) { return controller.transform.GetChild(0).gameObject; }

		// The game's in-game canvas, enabling itself when initialized, with the controllers its Enable shows, and the
		// game-over canvas, authored visible with its controller's flag off (its container authored shown), as their scenes hold them.
		(UIManager manager, InGameCanvas inGame, GameOverCanvas gameOver) Canvases()
		{
			var root = new GameObject("UIManager");
			// While the root is inactive, Unity runs no Awake or OnEnable beneath it, so the
			// fields set below are in place before UIManager initializes when the root is
			// activated.
			root.SetActive(false);
			// Authored inactive but flagged to start active: the first test expects the manager's
			// initialization to turn it on.
			InGameCanvas inGame = AddCanvas<InGameCanvas>(root, false, true);
			InGameHUDUIController hud = AddController<InGameHUDUIController>(inGame, false);
			foreach (string field in new[] { "_goalsButton", "_almanacButton", "_optionsButton" })
			{
				Button button = new GameObject(field).AddComponent<Button>();
				button.transform.SetParent(Container(hud).transform);
				// Each button sits under the HUD's container; the first test expects the first of
				// them to end up inactive after initialization.
				Set(hud, field, button);
			}
			AddController<InGameNotificationUIController>(inGame, false);
			AddController<InGameInventoryItemsUIController>(inGame, false);
			AddController<CutsceneOverlayUIController>(inGame, true);
			GameOverCanvas gameOver = AddCanvas<GameOverCanvas>(root, true, false);
			GameOverUIController gameOverController = AddController<GameOverUIController>(gameOver, false);
			// The game-over container is authored shown while its flag is off; the first test
			// expects initialization to hide it.
			Container(gameOverController).SetActive(true);
			Set(gameOverController, "m_continueButton", new GameObject("Continue").AddComponent<Button>());
			Set(gameOverController, "m_quitButton", new GameObject("Quit").AddComponent<Button>());
			// The same controller type on both canvases lets the tests tell which canvas a show or
			// hide call actually reached.
			AddController<InGameInventoryItemsUIController>(gameOver, false);
			UIManager manager = root.AddComponent<UIManager>();
			root.SetActive(true);
			return (manager, inGame, gameOver);
		}

		/// <summary>
		/// includeInactive is true because hidden canvases and containers must still be found.
		/// </summary>
		static T Controller<T>(UICanvas canvas) where T : UIController { return canvas.GetComponentInChildren<T>(true); }

		[Fact]
		public void ManagerInitializesCanvasesAndShowsAndHidesCanvasesAndControllers()
		{
			var (manager, inGame, gameOver) = Canvases();
			Assert.True(inGame.gameObject.activeSelf);
			Assert.Same(inGame, InGameCanvas.Instance);
			Assert.True(Container(Controller<InGameHUDUIController>(inGame)).activeSelf);
			Assert.True(Container(Controller<InGameInventoryItemsUIController>(inGame)).activeSelf);
			Assert.False(Controller<InGameHUDUIController>(inGame).GetComponentInChildren<Button>(true).gameObject.activeSelf);
			Assert.True(Controller<CutsceneOverlayUIController>(inGame).IsActive);
			Assert.True(Container(Controller<CutsceneOverlayUIController>(inGame)).activeSelf);
			Assert.False(Controller<GameOverUIController>(gameOver).IsActive);
			Assert.False(Container(Controller<GameOverUIController>(gameOver)).activeSelf);

			manager.HideCanvas<InGameCanvas>();
			Assert.False(inGame.gameObject.activeSelf);
			manager.ShowCanvas<InGameCanvas>();
			Assert.True(inGame.gameObject.activeSelf);
			manager.ShowCanvas<GameOverCanvas>();
			Assert.True(Container(Controller<GameOverUIController>(gameOver)).activeSelf);

			inGame.HideController<InGameInventoryItemsUIController>();
			Assert.False(Container(Controller<InGameInventoryItemsUIController>(inGame)).activeSelf);
			inGame.ShowController<InGameInventoryItemsUIController>();
			Assert.True(Container(Controller<InGameInventoryItemsUIController>(inGame)).activeSelf);
			// Errors collects logged errors; none of the calls above may log one.
			Assert.Empty(Errors);
		}

		[Fact]
		public void InspectorEntryPointsReachCanvasesAndControllersByTheirEnumNames()
		{
			var (manager, inGame, gameOver) = Canvases();
			CutsceneOverlayUIController overlay = Controller<CutsceneOverlayUIController>(inGame);
			inGame.HideController<InGameInventoryItemsUIController>();

			// The enum is cast to int, the form in which an inspector event passes the value.
			overlay.ShowCanvas((int)UICanvasTypes.GameOverCanvas);
			Assert.True(Controller<GameOverUIController>(gameOver).IsActive);

			// A target canvas takes the next controller call only; then the controller's own canvas again.
			overlay.SetTargetCanvas((int)UICanvasTypes.GameOverCanvas);
			overlay.ShowController((int)UIControllerTypes.InGameInventoryItemsUIController);
			Assert.True(Container(Controller<InGameInventoryItemsUIController>(gameOver)).activeSelf);
			Assert.False(Container(Controller<InGameInventoryItemsUIController>(inGame)).activeSelf);
			// The target canvas was used up by the previous call, so this one reaches the
			// overlay's own in-game canvas.
			overlay.ShowController((int)UIControllerTypes.InGameInventoryItemsUIController);
			Assert.True(Container(Controller<InGameInventoryItemsUIController>(inGame)).activeSelf);
			overlay.HideController((int)UIControllerTypes.CutsceneOverlayUIController);
			Assert.False(Container(overlay).activeSelf);

			overlay.HideCanvas((int)UICanvasTypes.InGameCanvas);
			Assert.False(inGame.gameObject.activeSelf);
			Assert.Empty(Errors);

			// A controller the canvas does not hold is refused with an error, nothing else changes.
			overlay.ShowController((int)UIControllerTypes.OutroUIController);
			// Exactly one error, from the refused controller; the asserts before it still hold.
			Assert.Single(Errors);
		}

		[Fact]
		public void PopupShowsTheStringTableTextOfItsTagsAndPlainTextAsItIs()
		{
			var root = new GameObject("UIManager");
			root.SetActive(false);
			UICanvas canvas = AddCanvas<UICanvas>(root, true, true);
			var popup = AddController<InGameGenericPopupUIController>(canvas, false);
			// Every private Button and TextMeshProUGUI field is filled by type, so the popup's
			// widgets exist without the test naming each field.
			foreach (FieldInfo field in typeof(InGameGenericPopupUIController).GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
				if (field.FieldType == typeof(Button) || field.FieldType == typeof(TMPro.TextMeshProUGUI))
					field.SetValue(popup, new GameObject(field.Name).AddComponent(field.FieldType));
			root.AddComponent<UIManager>();
			root.SetActive(true);

			// The header is passed as a string-table tag and the body as plain text; the asserts
			// below expect the tag replaced and the body unchanged.
			popup.OpenDialog("title_clear_save_data_header", "All unsaved progress will be lost.", () => { });
			// Reads a private text field back by name, casting it to the TextMeshProUGUI it was
			// filled with.
			string Text(string field) { return ((TMPro.TextMeshProUGUI)typeof(InGameGenericPopupUIController).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(popup)).text; }
			Assert.Equal("Clear Save Data?", Text("_headerText"));
			Assert.Equal("All unsaved progress will be lost.", Text("_bodyText"));
			// The button captions are expected to be filled in even though OpenDialog is not given
			// them.
			Assert.Equal("Okay", Text("_confirmButtonText"));
			Assert.Equal("Cancel", Text("_cancelButtonText"));
		}

		[Fact]
		public void LeftoverChildrenAreDestroyedAtTheEndOfTheFrameControllersStay()
		{
			var root = new GameObject("UIManager");
			root.SetActive(false);
			var title = AddCanvas<UICanvas>(root, true, false);
			var overlay = AddController<CutsceneOverlayUIController>(title, true);
			// Neither this child of the canvas nor the one under the manager is a canvas or a
			// controller.
			var underCanvas = new GameObject("EditorPreview");
			underCanvas.transform.SetParent(title.transform);
			var underManager = new GameObject("Scratch");
			underManager.transform.SetParent(root.transform);
			root.AddComponent<UIManager>();
			root.SetActive(true);

			// Unity's overloaded == reports a destroyed object as null; before the step the object
			// is still alive, because destruction waits for the end of the frame.
			Assert.True(underCanvas != null);
			EngineHost.Step();
			Assert.True(underCanvas == null);
			Assert.True(underManager == null);
			Assert.True(overlay != null && title != null);
			// The overlay was flagged to start active, so its container is shown even though the
			// title canvas was flagged off.
			Assert.True(Container(overlay).activeSelf);
		}

		[Fact]
		public void JoystickReportsItsOffsetWhileDraggedAndStaysPressedThroughTheDeadZone()
		{
			var go = new GameObject("Joystick", typeof(RectTransform));
			go.transform.position = new Vector3(100, 100, 0);
			var thumb = new GameObject("Thumb", typeof(RectTransform));
			thumb.transform.SetParent(go.transform, false);
			var joystick = go.AddComponent<Joystick>();
			Set(joystick, "_thumb", thumb.transform);
			(bool pressed, Vector2 direction, float magnitude) last = default;
			// The callback only records its latest arguments, so each step's asserts see what the
			// joystick last reported.
			joystick.OnUpdateNormalizedOffset = (p, d, m) => last = (p, d, m);
			EngineHost.Step();

			// The press lands 60 units right of the joystick at (100, 100); with the expected
			// magnitude of 0.6, the asserts below are consistent with a range of 100 units.
			joystick.OnPointerDown(new PointerEventData(null) { position = new Vector2(160, 100) });
			EngineHost.Step();
			Assert.True(last.pressed);
			Assert.True(last.direction == Vector2.right);
			Assert.Equal(0.6f, last.magnitude, 3);

			// Only 5 units from the centre, the direction drops to zero while the joystick is
			// still reported pressed.
			joystick.OnDrag(new PointerEventData(null) { position = new Vector2(105, 100) });
			EngineHost.Step();
			Assert.True(last.pressed);
			Assert.True(last.direction == Vector2.zero);

			// The drag is 300 units up; magnitude is capped at 1 and the thumb is held 100 units
			// up, at the edge of the range.
			joystick.OnDrag(new PointerEventData(null) { position = new Vector2(100, 400) });
			EngineHost.Step();
			Assert.True(last.pressed);
			Assert.True(last.direction == new Vector2(0, 1));
			Assert.Equal(1f, last.magnitude, 3);
			Assert.True(((RectTransform)thumb.transform).anchoredPosition == new Vector2(0, 100));

			// Releasing reports not pressed with zero magnitude.
			joystick.OnPointerUp(new PointerEventData(null) { position = new Vector2(100, 400) });
			EngineHost.Step();
			Assert.False(last.pressed);
			Assert.Equal(0f, last.magnitude, 3);
		}

		[Fact]
		public void DraggableWindowFollowsTheMouseAndComesToTheFront()
		{
			var panel = new GameObject("Panel");
			var window = new GameObject("Window");
			window.transform.SetParent(panel.transform);
			new GameObject("Other").transform.SetParent(panel.transform);
			window.transform.position = new Vector3(100, 100, 0);
			var draggable = window.AddComponent<DraggableUIScript>();

			// The mouse is offset (10, 30) from the window's position of (100, 100); the drag
			// keeps that offset.
			EngineHost.MousePosition = new Vector2(110, 130);
			EngineHost.Step();
			draggable.BeginDrag();
			// Index 1 is the last of the panel's two children, the one drawn in front.
			Assert.Equal(1, window.transform.GetSiblingIndex());
			EngineHost.MousePosition = new Vector2(300, 200);
			EngineHost.Step();
			draggable.OnDrag();
			// The mouse moves to (300, 200), and subtracting the (10, 30) offset gives the window
			// position (290, 170).
			Assert.True(window.transform.position == new Vector3(290, 170, 0));
		}
	}
}
