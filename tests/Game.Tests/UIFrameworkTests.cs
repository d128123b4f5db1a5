using System.Reflection;
using BriveNex.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
	public class UIFrameworkTests : GameTest
	{
		// The game's own canvases are not in the build yet; these stand where UICanvasTypes names them.
		public class TitleCanvas : UICanvas { }
		public class GameOverCanvas : UICanvas { }

		// A serialized private field, set as the inspector would.
		static void Set<TDeclaring>(TDeclaring target, string field, object value)
		{
			typeof(TDeclaring).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
		}

		// A canvas under the manager, authored hidden, as the scene holds it.
		static T AddCanvas<T>(GameObject manager, bool startActive) where T : UICanvas
		{
			var go = new GameObject(typeof(T).Name);
			go.SetActive(false);
			go.transform.SetParent(manager.transform);
			T canvas = go.AddComponent<T>();
			Set<UICanvas>(canvas, "_canvasStartActive", startActive);
			return canvas;
		}

		// A controller under a canvas, its first child the container, authored hidden (Init leaves a container
		// authored visible as it is when the flag is false: reported, not relied on here).
		static T AddController<T>(UICanvas canvas, bool startActive) where T : UIController
		{
			var go = new GameObject(typeof(T).Name);
			go.transform.SetParent(canvas.transform);
			var container = new GameObject("Container");
			container.SetActive(false);
			container.transform.SetParent(go.transform);
			T controller = go.AddComponent<T>();
			Set<UIController>(controller, "_containerStartActive", startActive);
			return controller;
		}

		static GameObject Container(UIController controller) { return controller.transform.GetChild(0).gameObject; }

		[Fact]
		public void ManagerInitializesCanvasesAndShowsAndHidesCanvasesAndControllers()
		{
			var root = new GameObject("UIManager");
			root.SetActive(false);
			var title = AddCanvas<TitleCanvas>(root, true);
			var gameOver = AddCanvas<GameOverCanvas>(root, false);
			var overlay = AddController<CutsceneOverlayUIController>(title, true);
			var inventory = AddController<InGameInventoryItemsUIController>(title, false);
			var manager = root.AddComponent<UIManager>();
			root.SetActive(true);

			Assert.True(title.gameObject.activeSelf);
			Assert.False(gameOver.gameObject.activeSelf);
			Assert.True(overlay.IsActive);
			Assert.True(Container(overlay).activeSelf);
			Assert.False(Container(inventory).activeSelf);
			Assert.Same(overlay, CutsceneOverlayUIController.Instance);

			manager.HideCanvas<TitleCanvas>();
			manager.ShowCanvas<GameOverCanvas>();
			Assert.False(title.gameObject.activeSelf);
			Assert.True(gameOver.gameObject.activeSelf);

			title.ShowController<InGameInventoryItemsUIController>();
			title.HideController<CutsceneOverlayUIController>();
			Assert.True(Container(inventory).activeSelf);
			Assert.False(Container(overlay).activeSelf);
			Assert.Empty(Errors);
		}

		[Fact]
		public void InspectorEntryPointsReachCanvasesAndControllersByTheirEnumNames()
		{
			var root = new GameObject("UIManager");
			root.SetActive(false);
			var title = AddCanvas<TitleCanvas>(root, true);
			var gameOver = AddCanvas<GameOverCanvas>(root, false);
			var overlay = AddController<CutsceneOverlayUIController>(title, true);
			var titleInventory = AddController<InGameInventoryItemsUIController>(title, false);
			var gameOverInventory = AddController<InGameInventoryItemsUIController>(gameOver, false);
			root.AddComponent<UIManager>();
			root.SetActive(true);

			overlay.ShowCanvas((int)UICanvasTypes.GameOverCanvas);
			Assert.True(gameOver.gameObject.activeSelf);

			// A target canvas takes the next controller call only; then the controller's own canvas again.
			overlay.SetTargetCanvas((int)UICanvasTypes.GameOverCanvas);
			overlay.ShowController((int)UIControllerTypes.InGameInventoryItemsUIController);
			Assert.True(Container(gameOverInventory).activeSelf);
			Assert.False(Container(titleInventory).activeSelf);
			overlay.ShowController((int)UIControllerTypes.InGameInventoryItemsUIController);
			Assert.True(Container(titleInventory).activeSelf);
			overlay.HideController((int)UIControllerTypes.CutsceneOverlayUIController);
			Assert.False(Container(overlay).activeSelf);

			overlay.HideCanvas((int)UICanvasTypes.TitleCanvas);
			Assert.False(title.gameObject.activeSelf);
			Assert.Empty(Errors);

			// A controller the canvas does not hold is refused with an error, nothing else changes.
			overlay.ShowController((int)UIControllerTypes.InGameNotificationUIController);
			Assert.Single(Errors);
		}

		[Fact]
		public void LeftoverChildrenAreDestroyedAtTheEndOfTheFrameControllersStay()
		{
			var root = new GameObject("UIManager");
			root.SetActive(false);
			var title = AddCanvas<TitleCanvas>(root, true);
			var overlay = AddController<CutsceneOverlayUIController>(title, true);
			var underCanvas = new GameObject("EditorPreview");
			underCanvas.transform.SetParent(title.transform);
			var underManager = new GameObject("Scratch");
			underManager.transform.SetParent(root.transform);
			root.AddComponent<UIManager>();
			root.SetActive(true);

			Assert.True(underCanvas != null);
			EngineHost.Step();
			Assert.True(underCanvas == null);
			Assert.True(underManager == null);
			Assert.True(overlay != null && title != null);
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
			joystick.OnUpdateNormalizedOffset = (p, d, m) => last = (p, d, m);
			EngineHost.Step();

			joystick.OnPointerDown(new PointerEventData(null) { position = new Vector2(160, 100) });
			EngineHost.Step();
			Assert.True(last.pressed);
			Assert.True(last.direction == Vector2.right);
			Assert.Equal(0.6f, last.magnitude, 3);

			joystick.OnDrag(new PointerEventData(null) { position = new Vector2(105, 100) });
			EngineHost.Step();
			Assert.True(last.pressed);
			Assert.True(last.direction == Vector2.zero);

			joystick.OnDrag(new PointerEventData(null) { position = new Vector2(100, 400) });
			EngineHost.Step();
			Assert.True(last.pressed);
			Assert.True(last.direction == new Vector2(0, 1));
			Assert.Equal(1f, last.magnitude, 3);
			Assert.True(((RectTransform)thumb.transform).anchoredPosition == new Vector2(0, 100));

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

			EngineHost.MousePosition = new Vector2(110, 130);
			EngineHost.Step();
			draggable.BeginDrag();
			Assert.Equal(1, window.transform.GetSiblingIndex());
			EngineHost.MousePosition = new Vector2(300, 200);
			EngineHost.Step();
			draggable.OnDrag();
			Assert.True(window.transform.position == new Vector3(290, 170, 0));
		}
	}
}
