// The start: "Input Example", a short example of the studio's input library (BriveNex.InputManager, BriveNex.UI's
// Joystick and DraggableUIScript), laid out as a user of the library lays out a scene: a camera and a "Box" with a
// collider; two input managers that set a priority, "World" (lower: a click on a game object, Space with Return as its
// alternate key, the virtual axes "Stick") and "Dialog" (higher: Escape makes it modal, so that World hears nothing,
// and Escape again releases it); a joystick whose thumb feeds the axes "Stick" (it stays where it is let go); and a
// "Window" that an EventTrigger's Begin Drag and Drag entries make draggable. The example's script shows the rest.
using System.Collections.Generic;
using System.Globalization;
using BriveNex.InputManager;
using BriveNex.UI;
using TMPro;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Host
{
	public static class InputExampleScene
	{
		public const string Name = "Input Example";

		public static void Build()
		{
			Camera camera = new GameObject("Main Camera").AddComponent<Camera>();
			camera.tag = "MainCamera";
			new GameObject("EventSystem").AddComponent<EventSystem>();
			new GameObject("Box").AddComponent<BoxCollider>().transform.position = new Vector3(0, 0, 5);
			InputExample example = new GameObject("Input Example").AddComponent<InputExample>();
			example.world = Manager("World", 10);
			example.dialog = Manager("Dialog", 20);

			Transform root = Scenes.UIRoot();
			Transform c = Host.Build.Container(Host.Build.Controller<UIController>(Host.Build.Canvas<UICanvas>(root, true), true));
			RectTransform joystick = Rect(c, "Joystick", 160, 160);
			example.joystick = joystick.gameObject.AddComponent<Joystick>();
			example.thumb = Rect(joystick, "Thumb", 160, 160);
			Host.Build.Set(example.joystick, "_thumb", example.thumb);
			Host.Build.Set(example.joystick, "returnOnRelease", false);
			example.window = Rect(c, "Window", 640, 360);
			DraggableUIScript draggable = example.window.gameObject.AddComponent<DraggableUIScript>();
			EventTrigger trigger = example.window.gameObject.AddComponent<EventTrigger>();
			Entry(trigger, EventTriggerType.BeginDrag, draggable.BeginDrag);
			Entry(trigger, EventTriggerType.Drag, draggable.OnDrag);
			example.thumbText = Host.Build.Text(c, "Thumb Offset");
			example.stickText = Host.Build.Text(c, "Stick");
			example.windowText = Host.Build.Text(c, "Window Position");
			example.heardTexts = new TextMeshProUGUI[5];
			for (int i = 0; i < example.heardTexts.Length; i++) example.heardTexts[i] = Host.Build.Text(c, "Heard " + (i + 1));
			Scenes.Activate(root);
		}

		static InputManager Manager(string name, int priority)
		{
			InputManager manager = new GameObject(name).AddComponent<InputManager>();
			Host.Build.Set(manager, "_setPriority", true);
			Host.Build.Set(manager, "_priority", priority);
			return manager;
		}

		static RectTransform Rect(Transform parent, string name, float x, float y)
		{
			var rect = (RectTransform)new GameObject(name, typeof(RectTransform)).transform;
			rect.SetParent(parent, false);
			rect.position = new Vector3(x, y, 0);
			return rect;
		}

		static void Entry(EventTrigger trigger, EventTriggerType type, UnityAction call)
		{
			var entry = new EventTrigger.Entry { eventID = type };
			UnityEventTools.AddVoidPersistentListener(entry.callback, call);
			trigger.triggers.Add(entry);
		}
	}

	/// <summary>The example's script: it registers the listeners, feeds the joystick's offset to the axes "Stick", and shows
	/// the thumb's offset, the Stick that World heard last, the window's position and what the listeners heard, newest last.</summary>
	public class InputExample : MonoBehaviour
	{
		public InputManager world, dialog;
		public Joystick joystick;
		public RectTransform thumb, window;
		public TextMeshProUGUI thumbText, stickText, windowText;
		public TextMeshProUGUI[] heardTexts;

		readonly List<string> m_heard = new List<string>();
		Vector2 m_stick;
		bool m_modal;

		void Start()
		{
			joystick.OnUpdateNormalizedOffset = (pressed, direction, magnitude) => InputManager.UpdateVirtualAxes("Stick", direction * magnitude);
			world.OnInputClickGameObject = (position, type, go) => Heard("World: click " + go.name);
			world.RegisterKeyboardListener(new InputManager.KeyboardInput
			{
				keyState = InputManager.KeyboardInput.State.Down, keyCode = KeyCode.Space, alternateKeys = { KeyCode.Return },
				action = down => { if (down) Heard("World: Space or Return"); }
			});
			world.RegisterVirtualAxesListener(new InputManager.VirtualAxesInput { axesID = "Stick", action = value => m_stick = value });
			dialog.RegisterKeyboardListener(new InputManager.KeyboardInput
			{
				keyState = InputManager.KeyboardInput.State.Down, keyCode = KeyCode.Escape,
				action = down =>
				{
					if (!down) return;
					m_modal = !m_modal;
					InputManager.SetModal(m_modal ? dialog : null);
					dialog.UseCurrentEvent();
					Heard(m_modal ? "Dialog: Escape, modal" : "Dialog: Escape, released");
				}
			});
		}

		void Heard(string line)
		{
			m_heard.Add(line);
			if (m_heard.Count > heardTexts.Length) m_heard.RemoveAt(0);
			for (int i = 0; i < m_heard.Count; i++) heardTexts[i].text = m_heard[i];
		}

		void LateUpdate()
		{
			Vector2 offset = thumb.anchoredPosition;
			thumbText.text = string.Format(CultureInfo.InvariantCulture, "Thumb offset ({0:0.#}, {1:0.#})", offset.x, offset.y);
			stickText.text = string.Format(CultureInfo.InvariantCulture, "World heard Stick ({0:0.00}, {1:0.00})", m_stick.x, m_stick.y);
			windowText.text = string.Format(CultureInfo.InvariantCulture, "Window at ({0:0.#}, {1:0.#})", window.position.x, window.position.y);
		}
	}
}
