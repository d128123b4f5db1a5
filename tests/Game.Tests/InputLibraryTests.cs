/*
 * Tests the InputManager from BriveNex.InputManager against the host's simulated mouse, keys,
 * touches and UI clicks. The helpers build a camera and a box collider and keep the box's screen
 * point in _onBox. They also send press and release pairs, each across two steps, and build
 * managers whose private priority fields are set through reflection. Listeners are lambdas that
 * record what they hear in a list, and each test compares that list to the expected order. Dispose
 * clears the static modal manager before the base dispose resets the engine.
 */
using System.Collections.Generic;
using System.Reflection;
using BriveNex.InputManager;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
	public class InputLibraryTests : GameTest
	{
		GameObject _box;
		Vector2 _onBox;

		// A main camera looking down +z at a box collider five units ahead.
		void BuildWorld()
		{
			// Tagged MainCamera, the tag that Camera.main looks up.
			var cameraObject = new GameObject("Main Camera") { tag = "MainCamera" };
			var camera = cameraObject.AddComponent<Camera>();
			_box = new GameObject("Box");
			_box.transform.position = new Vector3(0, 0, 5);
			_box.AddComponent<BoxCollider>();
			// The camera sits at the origin facing +z, so the box centre five units ahead projects
			// to the middle of the screen.
			_onBox = camera.WorldToScreenPoint(_box.transform.position);
		}

		/// <summary>
		/// Takes separate press and release points, so a test can press off the box and release on
		/// it.
		/// </summary>
		void Click(Vector2 down, Vector2 up)
		{
			EngineHost.MousePosition = down;
			EngineHost.MouseDown(0);
			EngineHost.Step();
			EngineHost.MousePosition = up;
			EngineHost.MouseUp(0);
			EngineHost.Step();
		}

		static void Press(KeyCode key)
		{
			EngineHost.KeyDown(key);
			EngineHost.Step();
			EngineHost.KeyUp(key);
			EngineHost.Step();
		}

		/// <summary>
		/// The object stays inactive while the manager is added, so Unity holds back its Awake and
		/// OnEnable until after the private _setPriority and _priority fields are written. The
		/// manager then starts with that priority already in place.
		/// </summary>
		static InputManager PrioritizedManager(int priority)
		{
			var go = new GameObject("Input " + priority);
			go.SetActive(false);
			var manager = go.AddComponent<InputManager>();
			typeof(InputManager).GetField("_setPriority", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(manager, true);
			typeof(InputManager).GetField("_priority", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(manager, priority);
			go.SetActive(true);
			return manager;
		}

		public override void Dispose()
		{
			InputManager.SetModal(null);
			base.Dispose();
		}

		[Fact]
		public void ManagerReportsClicksKeysAndVirtualInputToItsListeners()
		{
			BuildWorld();
			var input = Spawn<InputManager>("Input");
			var heard = new List<string>();
			// One click on the box is expected to reach the object listener first and the
			// raycast-hit listener second.
			input.OnInputClickGameObject = (p, type, go) => heard.Add("click " + go.name + " " + type);
			input.OnInputClickRaycastHit = (p, type, hit) => heard.Add("hit " + hit.collider.name);
			input.RegisterKeyboardListener(new InputManager.KeyboardInput
			{
				keyState = InputManager.KeyboardInput.State.Down, keyCode = KeyCode.Space, alternateKeys = { KeyCode.Return },
				action = down => { if (down) heard.Add("key"); }
			});
			input.RegisterVirtualAxesListener(new InputManager.VirtualAxesInput { axesID = "TestStick", action = v => heard.Add("axes " + v) });
			input.RegisterVirtualButtonListener(new InputManager.VirtualButtonInput { buttonID = "TestJump", action = b => heard.Add("button " + b) });

			Click(_onBox, _onBox);
			Assert.Equal(new[] { "click Box LEFT_MOUSE", "hit Box" }, heard);

			heard.Clear();
			// Pressed at the screen origin, off the box, and released on it, so no click is
			// reported. Space and its alternate key Return then each fire the Down listener once.
			Click(Vector2.zero, _onBox);   // pressed off the object: no click
			Press(KeyCode.Space);
			Press(KeyCode.Return);
			Assert.Equal(new[] { "key", "key" }, heard);

			heard.Clear();
			// The axes change between the two steps but the button is set only once, and the
			// expected list still shows "button True" on both steps.
			InputManager.UpdateVirtualAxes("TestStick", new Vector2(0.5f, -1f));
			InputManager.UpdateVirtualButton("TestJump", true);
			EngineHost.Step();
			InputManager.UpdateVirtualAxes("TestStick", new Vector2(1f, 0f));
			EngineHost.Step();
			Assert.Equal(new[] { "axes (0.5, -1.0)", "button True", "axes (1.0, 0.0)", "button True" }, heard);
		}

		[Fact]
		public void HigherPriorityManagerThatUsesTheEventKeepsItAndAModalManagerSilencesTheOthers()
		{
			var heard = new List<string>();
			// Both managers listen for Space. The higher-priority one marks the event used, so the
			// lower one hears nothing. Once the low manager is modal, only it hears the key,
			// although the high one is still registered.
			var low = PrioritizedManager(10);
			var high = PrioritizedManager(20);
			low.RegisterKeyboardListener(new InputManager.KeyboardInput
			{
				keyState = InputManager.KeyboardInput.State.Down, keyCode = KeyCode.Space,
				action = down => { if (down) heard.Add("low"); }
			});
			high.RegisterKeyboardListener(new InputManager.KeyboardInput
			{
				keyState = InputManager.KeyboardInput.State.Down, keyCode = KeyCode.Space,
				action = down => { if (down) { heard.Add("high"); high.UseCurrentEvent(); } }
			});

			Press(KeyCode.Space);
			Assert.Equal(new[] { "high" }, heard);

			InputManager.SetModal(low);
			Press(KeyCode.Space);
			Assert.Equal(new[] { "high", "low" }, heard);
		}

		[Fact]
		public void TouchReportsTheTouchedObjectNotTheOneUnderTheMouse()
		{
			BuildWorld();
			var input = Spawn<InputManager>("Input");
			GameObject clicked = null;
			InputManager.InputType clickType = InputManager.InputType.NONE;
			input.OnInputClickGameObject = (p, type, go) => { clicked = go; clickType = type; };

			// The mouse rests at the origin, away from the box, while the touch lands on the box,
			// so the reported object and the TOUCH type can come only from the touch.
			EngineHost.MousePosition = Vector2.zero;
			EngineHost.SetTouches(new Touch { fingerId = 0, position = _onBox, phase = TouchPhase.Began });
			EngineHost.Step();
			EngineHost.SetTouches(new Touch { fingerId = 0, position = _onBox, phase = TouchPhase.Ended });
			EngineHost.Step();

			Assert.Same(_box, clicked);
			Assert.Equal(InputManager.InputType.TOUCH, clickType);
		}

		[Fact]
		public void DownRaycastHitsListenerDoesNotStopClickTracking()
		{
			BuildWorld();
			var input = Spawn<InputManager>("Input");
			RaycastHit[] downHits = null;
			GameObject clicked = null;
			// A listener for the down hits is set beside the click listener. It receives the
			// single hit on the box, and the click is still reported.
			input.OnInputDownRaycastHits = (p, type, hits) => downHits = hits;
			input.OnInputClickGameObject = (p, type, go) => clicked = go;

			Click(_onBox, _onBox);

			Assert.Same(_box, Assert.Single(downHits).collider.gameObject);
			Assert.Same(_box, clicked);
		}

		[Fact]
		public void AReleaseOverTheUiEndsThePressAndObjectListenersWaitForACamera()
		{
			// An EventSystem but no camera. The release comes after a UI click on a panel, yet the
			// left press still ends with an up event, and a right press is then heard. The object
			// listener is never called, and nothing is logged as an error.
			var input = Spawn<InputManager>("Input");
			Spawn<EventSystem>("EventSystem");
			var heard = new List<string>();
			input.OnInputDownButton = (p, type) => heard.Add("down " + type);
			input.OnInputUpButton = (p, type) => heard.Add("up " + type);
			input.OnInputDownGameObject = (p, type, go) => heard.Add("on " + go.name);   // no camera in the scene

			EngineHost.MouseDown(0);
			EngineHost.Step();
			EngineHost.ClickUI(new GameObject("Panel"));
			EngineHost.MouseUp(0);
			EngineHost.Step();
			EngineHost.MouseDown(1);
			EngineHost.Step();

			Assert.Equal(new[] { "down LEFT_MOUSE", "up LEFT_MOUSE", "down RIGHT_MOUSE" }, heard);
			Assert.Empty(Errors);
		}

		[Fact]
		public void RotateGestureReportsTheTurnOfTheSegmentBetweenTheTouches()
		{
			var input = Spawn<InputManager>("Input");
			var angles = new List<float>();
			input.OnTouchRotate = (a, b, angle) => angles.Add(angle);

			// Two fingers far from the screen origin turn a quarter about their midpoint (700, 300).
			EngineHost.SetTouches(
				new Touch { fingerId = 0, position = new Vector2(600, 300), phase = TouchPhase.Began },
				new Touch { fingerId = 1, position = new Vector2(800, 300), phase = TouchPhase.Began });
			// Worked case: the segment (600,300)-(800,300) is horizontal and becomes
			// (700,200)-(700,400), a vertical segment with the same midpoint, so it has turned 90
			// degrees. The deltas match the moves, e.g. 600→700 and 300→200 give (100,-100). Only
			// the size of the angle is checked, within 89 to 91, not its sign.
			EngineHost.Step();
			EngineHost.SetTouches(
				new Touch { fingerId = 0, position = new Vector2(700, 200), deltaPosition = new Vector2(100, -100), phase = TouchPhase.Moved },
				new Touch { fingerId = 1, position = new Vector2(700, 400), deltaPosition = new Vector2(-100, 100), phase = TouchPhase.Moved });
			EngineHost.Step();

			Assert.InRange(System.Math.Abs(Assert.Single(angles)), 89f, 91f);
		}
	}
}
