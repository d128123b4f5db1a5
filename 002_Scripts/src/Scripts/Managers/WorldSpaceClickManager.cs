/*
 * Turns mouse input into raycast hits on world objects and passes each hit to static callbacks
 * registered per mouse button. Each frame, Update stops if there is no camera yet, if the manager
 * is disabled, or if any pointer is over UI. Otherwise it raycasts once for hover, then checks
 * buttons 0–2 for down, up and held. A click fires only when the release ray hits the same
 * GameObject that the press ray hit, which is tracked in _mouseDownObject. The listener tables are
 * static, so scripts register without a reference, and Awake empties them, so registrations made
 * before it runs are lost.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class WorldSpaceClickManager : MonoBehaviour
{
	/// <summary>
	/// Values match Unity's Input mouse button indices, so the int cast used as a key lines up with
	/// the loop index in Update.
	/// </summary>
	public enum MouseButton
	{
		Left = 0,
		Right = 1,
		Middle = 2,
	}

	[SerializeField]
	private Camera _camera;
	[SerializeField]
	private LayerMask _layerMask;

	/// <summary>
	/// Object hit by the last button-down, compared on button-up to decide a click. One field is
	/// shared by all three buttons, so a second press overwrites the first.
	/// </summary>
	private GameObject _mouseDownObject;

	/// <summary>
	/// When true, CanRaycast returns false and Update does nothing.
	/// </summary>
	public static bool Disabled { get; set; }

	/// <summary>
	/// Keys are a button cast to int (0–2), and values are delegates combined with +=, so
	/// registering the same callback twice makes it run twice. Hover uses the single key -1.
	/// </summary>
	private static Dictionary<int, Action<RaycastHit>> OnObjectClicked = new Dictionary<int, Action<RaycastHit>>();
	private static Dictionary<int, Action<RaycastHit>> OnObjectMouseDown = new Dictionary<int, Action<RaycastHit>>();
	private static Dictionary<int, Action<RaycastHit>> OnObjectMouseUp = new Dictionary<int, Action<RaycastHit>>();
	private static Dictionary<int, Action<RaycastHit>> OnObjectMouseHeld = new Dictionary<int, Action<RaycastHit>>();
	private static Dictionary<int, Action<RaycastHit>> OnObjectMouseHover = new Dictionary<int, Action<RaycastHit>>();

	private void Awake()
	{
		ClearListeners();
	}

	private void ClearListeners()
	{
		OnObjectClicked.Clear();
		OnObjectMouseDown.Clear();
		OnObjectMouseUp.Clear();
		OnObjectMouseHeld.Clear();
		OnObjectMouseHover.Clear();
	}

	/// <summary>
	/// The first registration for a button adds the entry, and later ones are combined into the
	/// existing delegate.
	/// </summary>
	public static void ListenForObjectClick(MouseButton button, Action<RaycastHit> callback)
	{
		int key = (int)button;
		if (OnObjectClicked.ContainsKey(key))
		{
			OnObjectClicked[key] += callback;
		}
		else
		{
			OnObjectClicked.Add(key, callback);
		}
	}

	public static void ListenForObjectMouseDown(MouseButton button, Action<RaycastHit> callback)
	{
		int key = (int)button;
		if (OnObjectMouseDown.ContainsKey(key))
		{
			OnObjectMouseDown[key] += callback;
		}
		else
		{
			OnObjectMouseDown.Add(key, callback);
		}
	}

	public static void ListenForObjectMouseUp(MouseButton button, Action<RaycastHit> callback)
	{
		int key = (int)button;
		if (OnObjectMouseUp.ContainsKey(key))
		{
			OnObjectMouseUp[key] += callback;
		}
		else
		{
			OnObjectMouseUp.Add(key, callback);
		}
	}

	public static void ListenForObjectHeld(MouseButton button, Action<RaycastHit> callback)
	{
		int key = (int)button;
		if (OnObjectMouseHeld.ContainsKey(key))
		{
			OnObjectMouseHeld[key] += callback;
		}
		else
		{
			OnObjectMouseHeld.Add(key, callback);
		}
	}

	/// <summary>
	/// Hover has no button, so every hover callback shares key -1 and runs on each frame the ray
	/// hits something.
	/// </summary>
	public static void ListenForObjectHover(Action<RaycastHit> callback)
	{
		int key = -1;
		if (OnObjectMouseHover.ContainsKey(key))
		{
			OnObjectMouseHover[key] += callback;
		}
		else
		{
			OnObjectMouseHover.Add(key, callback);
		}
	}

	private void Update()
	{
		// CanRaycast runs first, so the camera fallback still happens on frames where UI would
		// block.
		if (!CanRaycast()) return;
		if (UIBlocking()) return;
		{
			HandleMouseHover();

			// i runs 0, 1, 2 (Left, Right, Middle). A button can report down and held in the same
			// frame, and down callbacks run first.
			for (int i = 0; i <= 2; ++i)
			{
				if (Input.GetMouseButtonDown(i))
				{
					HandleMouseButtonDown(i);
				}

				if (Input.GetMouseButtonUp(i))
				{
					HandleMouseButtonUp(i);
				}

				if (Input.GetMouseButton(i))
				{
					HandleMouseHeld(i);
				}
			}
		}
	}

	private void HandleMouseButtonDown(int mouseButton)
	{
		RaycastHit hit;
		// Ray from the mouse through _camera, up to 1000 units, on _layerMask layers only, with
		// triggers ignored. On a miss, _mouseDownObject keeps its previous value.
		if (Physics.Raycast(_camera.ScreenPointToRay(Input.mousePosition), out hit, 1000f, _layerMask, QueryTriggerInteraction.Ignore))
		{
			_mouseDownObject = hit.transform.gameObject;
			TriggerObjectMouseDown(mouseButton, hit);
		}
	}

	private void HandleMouseButtonUp(int mouseButton)
	{
		RaycastHit hit;
		if (Physics.Raycast(_camera.ScreenPointToRay(Input.mousePosition), out hit, 1000f, _layerMask, QueryTriggerInteraction.Ignore))
		{


			TriggerObjectMouseUp(mouseButton, hit);
			// Pressing on object A and releasing on B fires mouse-up for B but no click.
			if (_mouseDownObject == hit.transform.gameObject)
			{
				TriggerObjectMouseClicked(mouseButton, hit);
			}
		}
		// Cleared even when the ray misses, so a later release cannot match an old press.
		_mouseDownObject = null;
	}

	private void HandleMouseHeld(int mouseButton)
	{
		RaycastHit hit;
		if (Physics.Raycast(_camera.ScreenPointToRay(Input.mousePosition), out hit, 1000f, _layerMask, QueryTriggerInteraction.Ignore))
		{
			TriggerObjectMouseHeld(mouseButton, hit);
		}
	}

	private void HandleMouseHover()
	{
		RaycastHit hit;
		if (Physics.Raycast(_camera.ScreenPointToRay(Input.mousePosition), out hit, 1000f, _layerMask, QueryTriggerInteraction.Ignore))
		{
			TriggerObjectHover(hit);
		}
	}

	private bool CanRaycast()
	{
		// Falls back to Camera.main but skips this frame, so raycasting starts on the next frame.
		// If Camera.main is also null, this logs on every frame.
		if (_camera == null)
		{
			_camera = Camera.main;
			Debug.Log("No raycast camera assigned - Using Main Camera");
			return false;
		}
		return !Disabled;
	}

	private void TriggerObjectMouseDown(int mouseButton, RaycastHit hit)
	{
		// A missing key means nothing has registered for that button.
		if (!OnObjectMouseDown.ContainsKey(mouseButton)) return;
		if (OnObjectMouseDown[mouseButton] != null)
		{
			OnObjectMouseDown[mouseButton].Invoke(hit);
		}
	}

	private void TriggerObjectMouseUp(int mouseButton, RaycastHit hit)
	{
		if (!OnObjectMouseUp.ContainsKey(mouseButton)) return;
		if (OnObjectMouseUp[mouseButton] != null)
		{
			OnObjectMouseUp[mouseButton].Invoke(hit);
		}
	}

	private void TriggerObjectMouseClicked(int mouseButton, RaycastHit hit)
	{
		if (!OnObjectClicked.ContainsKey(mouseButton)) return;
		if (OnObjectClicked[mouseButton] != null)
		{
			OnObjectClicked[mouseButton].Invoke(hit);
		}
	}

	private void TriggerObjectMouseHeld(int mouseButton, RaycastHit hit)
	{
		if (!OnObjectMouseHeld.ContainsKey(mouseButton)) return;
		if (OnObjectMouseHeld[mouseButton] != null)
		{
			OnObjectMouseHeld[mouseButton].Invoke(hit);
		}
	}

	private void TriggerObjectHover(RaycastHit hit)
	{
		if (!OnObjectMouseHover.ContainsKey(-1)) return;
		if (OnObjectMouseHover[-1] != null)
		{
			OnObjectMouseHover[-1].Invoke(hit);
		}
	}

	private bool UIBlocking()
	{
		if (EventSystem.current == null)
			return false;
		bool mouseOver = false;
		// Starts at -1, Unity's pointer id for the mouse, then checks ids 0 through touchCount-1.
		// Any pointer over UI blocks every world raycast this frame.
		for (int fingerId = -1; fingerId < Input.touchCount; fingerId++)
			mouseOver |= EventSystem.current.IsPointerOverGameObject(fingerId);
		return mouseOver;
	}
}
