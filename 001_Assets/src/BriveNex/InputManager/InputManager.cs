/*
 * Polls mouse, touch, keyboard and string-keyed virtual axes and buttons, and hands the results to
 * the public Action delegates and to registered listener objects. Each processing call first
 * checks, in order, that the instance is enabled, that it matches the configured update type, that
 * it is not shut out by a static modal instance, and that the passed InputEvent is not already
 * used. It then runs keyboard, touch, mouse, virtual axes and virtual buttons in that order. Mouse
 * presses become down, held and up phases through the _lastInput state kept across frames, and
 * mouse and touch share the same raycasting dispatchers. Virtual axis and button values live in
 * static dictionaries shared by every instance, written by the static Update methods and read by
 * each instance's listeners. With _setPriority set, the instance registers with a prioritizer in
 * Awake and does no work in its own Update or FixedUpdate, so it only processes input when
 * something calls its public processing methods.
 */
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

namespace BriveNex.InputManager
{
    public class InputManager : MonoBehaviour
    {
        #region Public Fields
        /// <summary>
        /// Click delegates fire from InputUp only when the release raycast hits the same GameObject
        /// that InputDown stored in _lastGameObject.
        /// </summary>
        public Action<Vector2, InputType, GameObject> OnInputClickGameObject;
        public Action<Vector2, InputType, RaycastHit> OnInputClickRaycastHit;

        /// <summary>
        /// The plain variant gets only the position, and the Button variant adds the InputType. The
        /// GameObject and RaycastHit variants need a camera and a nearest hit, and the plural
        /// variants get every hit along the ray.
        /// </summary>
        public Action<Vector2> OnInputDown;
        public Action<Vector2, InputType> OnInputDownButton;
        public Action<Vector2, InputType, GameObject> OnInputDownGameObject;
        public Action<Vector2, InputType, RaycastHit> OnInputDownRaycastHit;
        /// <summary>
        /// The GameObjects variant is deduplicated and skipped when nothing is hit, whereas the
        /// RaycastHits variant is invoked even with an empty array.
        /// </summary>
        public Action<Vector2, InputType, GameObject[]> OnInputDownGameObjects;
        public Action<Vector2, InputType, RaycastHit[]> OnInputDownRaycastHits;

        /// <summary>
        /// The Up delegates have the same shape and conditions as the Down delegates and are
        /// invoked from InputUp.
        /// </summary>
        public Action<Vector2> OnInputUp;
        public Action<Vector2, InputType> OnInputUpButton;
        public Action<Vector2, InputType, GameObject> OnInputUpGameObject;
        public Action<Vector2, InputType, RaycastHit> OnInputUpRaycastHit;
        public Action<Vector2, InputType, GameObject[]> OnInputUpGameObjects;
        public Action<Vector2, InputType, RaycastHit[]> OnInputUpRaycastHits;

        /// <summary>
        /// Held delegates fire on every processed frame while the tracked mouse button stays down,
        /// and once per touch in the Moved or Stationary phase.
        /// </summary>
        public Action<Vector2> OnInputHeld;
        public Action<Vector2, InputType> OnInputHeldButton;
        public Action<Vector2, InputType, GameObject> OnInputHeldGameObject;
        public Action<Vector2, InputType, RaycastHit> OnInputHeldRaycastHit;
        public Action<Vector2, InputType, GameObject[]> OnInputHeldGameObjects;
        public Action<Vector2, InputType, RaycastHit[]> OnInputHeldRaycastHits;

        /// <summary>
        /// Hover delegates carry no InputType and fire on every processed frame in which the
        /// pointer is not over UI, whatever the button state.
        /// </summary>
        public Action<Vector2> OnInputHover;
        public Action<Vector2, GameObject> OnInputHoverGameObject;
        public Action<Vector2, RaycastHit> OnInputHoverRaycastHit;
        public Action<Vector2, GameObject[]> OnInputHoverGameObjects;
        public Action<Vector2, RaycastHit[]> OnInputHoverRaycastHits;

        /// <summary>
        /// Receives Input.mouseScrollDelta, only on frames where it is nonzero.
        /// </summary>
        public Action<Vector2> OnInputScroll;

        /// <summary>
        /// The float is the change in pixel distance between the first two touches since last
        /// frame, positive when they spread apart.
        /// </summary>
        public Action<Touch, Touch, float> OnTouchPinch;
        /// <summary>
        /// The float is a wrapped angle in degrees from Mathf.DeltaAngle, so it lies between -180
        /// and 180.
        /// </summary>
        public Action<Touch, Touch, float> OnTouchRotate;
        #endregion
        #region Private Const Fields
        /// <summary>
        /// Changes smaller than these are ignored: the pinch threshold is in screen pixels and the
        /// rotate threshold is in degrees.
        /// </summary>
        private const float MIN_PINCH_DELTA_DISTANCE = 0.1f;
        private const float MIN_ROTATE_DELTA_DISTANCE = 0.1f;
        #endregion
        #region Private Static Fields
        /// <summary>
        /// When set, every other instance returns early from processing; setting it to null lets
        /// every instance run again.
        /// </summary>
        private static InputManager _modalInput;

        /// <summary>
        /// These dictionaries are static, so every instance reads the same values. Entries are
        /// created on first update and never removed.
        /// </summary>
        private static Dictionary<string, VirtualAxes> _registeredVirtualAxes = new Dictionary<string, VirtualAxes>();
        private static Dictionary<string, VirtualButton> _registeredVirtualButtons = new Dictionary<string, VirtualButton>();
        #endregion
        #region Private Serialized Fields
        /// <summary>
        /// Selects which of the two processing methods does any work; the other one returns
        /// immediately.
        /// </summary>
        [SerializeField]
        private UpdateType _updateType;
        /// <summary>
        /// If true, Awake registers this instance with the prioritizer, and Update and FixedUpdate
        /// no longer create events themselves.
        /// </summary>
        [SerializeField]
        private bool _setPriority = false;
        /// <summary>
        /// Passed to the prioritizer together with this instance; it is not read anywhere else
        /// here.
        /// </summary>
        [SerializeField]
        private int _priority = 100;
        #endregion
        #region Private Fields
        /// <summary>
        /// Holds the event of the call now running, so that a listener invoked during dispatch can
        /// mark it through UseCurrentEvent.
        /// </summary>
        private InputEvent _currentEvent;

        /// <summary>
        /// Backing field for InputCamera, which fills it lazily from Camera.main.
        /// </summary>
        private Camera _inputCamera;

        private bool _enabled = true;

        /// <summary>
        /// These raycast settings are shared by every raycast here: unlimited distance, all layers
        /// (~0), and trigger interaction left at its enum default until SetTriggerInteration.
        /// </summary>
        private float _maxDistance = float.PositiveInfinity;
        private int _layerMask = ~0;
        private QueryTriggerInteraction _interactWithTriggerRegions;

        /// <summary>
        /// The mouse state carried across frames; NONE means no tracked button is down. Touch input
        /// never reads or writes it.
        /// </summary>
        private InputType _lastInput = InputType.NONE;
        private Vector2 _lastInputPosition;
        /// <summary>
        /// A single slot shared by the mouse and all touches, so the most recent down decides which
        /// object counts for a click.
        /// </summary>
        private GameObject _lastGameObject;
        /// <summary>
        /// Per-instance listener lists, polled in registration order on every processed frame.
        /// </summary>
        private List<KeyboardInput> _keyboardListeners = new List<KeyboardInput>();
        private List<VirtualAxesInput> _virtualAxesListeners = new List<VirtualAxesInput>();
        private List<VirtualButtonInput> _virtualButtonListeners = new List<VirtualButtonInput>();
        #endregion
        #region Public Static Methods
        /// <summary>
        /// Passing this instance makes it the only one that processes input; passing null removes
        /// the restriction.
        /// </summary>
        public static void SetModal(InputManager manager)
        {
            _modalInput = manager;
        }
        #endregion
        #region Public Methods
        /// <summary>
        /// Call this only from a listener during dispatch, after _currentEvent has been set. It
        /// sets the flag and nothing more, so the remaining stages of the current call still run.
        /// Any later processing call given the same InputEvent object returns early.
        /// </summary>
        public void UseCurrentEvent()
        {
            _currentEvent.used = true;
        }
        #endregion
        #region Unity System Methods
        private void Awake()
        {
            // Registration happens once in Awake, so toggling _setPriority afterwards does not
            // register or unregister the instance.
            if(_setPriority)
            {
                Utilities.SingleInstance<InputManagerPrioritizer>.Instance.AddInputManager(this, _priority);
            }
        }

        /// <summary>
        /// A fresh InputEvent each frame means the used flag never carries over between frames when
        /// no prioritizer is involved.
        /// </summary>
        private void Update()
        {
            if(!_setPriority)
            {
                InputEvent evt = new InputEvent();
                ProcessInputOnUpdate(evt);
            }
        }

        /// <summary>
        /// Public so that an outside caller can feed one shared InputEvent to several managers in
        /// turn. The gates below return before _currentEvent is replaced.
        /// </summary>
        public void ProcessInputOnUpdate(InputEvent evt)
        {
            if(!_enabled)
            {
                return;
            }

            if(_updateType != UpdateType.UPDATE)
            {
                return;
            }

            // Another instance is modal, so this one stays silent.
            if(_modalInput != null && _modalInput != this)
            {
                return;
            }

            // An earlier consumer of this same event called UseCurrentEvent.
            if (evt.used)
            {
                return;
            }
            // This assignment must come before dispatch so that listeners can mark the event.
            _currentEvent = evt;

            // Stage order matters: keyboard listeners run before touch, touch before mouse, and so
            // on, within the same call.
            ProcessKeyboard();
            ProcessTouch();
            ProcessMouse();
            ProcessVirtualAxes();
            ProcessVirtualButtons();
        }

        /// <summary>
        /// Unity's per-frame Down and Up input flags hold for the whole rendered frame. With
        /// FIXED_UPDATE they are seen by every fixed step in that frame, or by none if no step
        /// runs.
        /// </summary>
        private void FixedUpdate()
        {
            if(!_setPriority)
            {
                InputEvent evt = new InputEvent();
                ProcesInputOnFixedUpdate(evt);
            }
        }

        /// <summary>
        /// Same gates and stage order as ProcessInputOnUpdate, but this method only works when
        /// _updateType is FIXED_UPDATE.
        /// </summary>
        public void ProcesInputOnFixedUpdate(InputEvent evt)
        {
            if(!_enabled)
            {
                return;
            }

            if(_updateType != UpdateType.FIXED_UPDATE)
            {
                return;
            }

            if (_modalInput != null && _modalInput != this)
            {
                return;
            }

            if (evt.used)
            {
                return;
            }
            _currentEvent = evt;

            ProcessKeyboard();
            ProcessTouch();
            ProcessMouse();
            ProcessVirtualAxes();
            ProcessVirtualButtons();
        }
        #endregion
        #region Private Methods

        /// <summary>
        /// Handles called events when the mouse or finger is clicked down
        /// </summary>
        private void InputDown(Vector2 position, InputType inputType)
        {
            // Dispatch order is fixed: position-only, then button, then nearest hit, then all
            // hits, and last the click-target recording.
            if (OnInputDown != null)
            {
                OnInputDown(position);
            }
            if (OnInputDownButton != null)
            {
                OnInputDownButton(position, inputType);
            }
            // A raycast is only cast when some listener needs it and a camera exists. No hit means
            // no call.
            if ((OnInputDownGameObject != null || OnInputDownRaycastHit != null) && InputCamera != null)
            {
                RaycastHit hit;
                if (Physics.Raycast(InputCamera.ScreenPointToRay(position), out hit, _maxDistance, _layerMask, _interactWithTriggerRegions))
                {
                    if (OnInputDownGameObject != null)
                    {
                        OnInputDownGameObject(position, inputType, hit.collider.gameObject);
                    }
                    if(OnInputDownRaycastHit != null)
                    {
                        OnInputDownRaycastHit(position, inputType, hit);
                    }
                }
            }
            if ((OnInputDownGameObjects != null || OnInputDownRaycastHits != null) && InputCamera != null)
            {
                // Unity does not guarantee the order of RaycastAll results, so listeners should
                // not rely on the array being sorted by distance.
                RaycastHit[] hits = Physics.RaycastAll(InputCamera.ScreenPointToRay(position), _maxDistance, _layerMask, _interactWithTriggerRegions);
                if(OnInputDownRaycastHits != null)
                {
                    OnInputDownRaycastHits(position, inputType, hits);
                }

                // Example: colliders hit on A, A and B give a three-element array, and this loop
                // reduces it to [A, B] in hit order.
                if(OnInputDownGameObjects != null && hits != null && hits.Length > 0)
                {
                    //Remove duplicates
                    List<GameObject> hitsList = new List<GameObject>();
                    for(int i = 0; i < hits.Length; i++)
                    {
                        GameObject hit = hits[i].collider.gameObject;
                        if(!hitsList.Contains(hit))
                        {
                            hitsList.Add(hit);
                        }
                    }
                    GameObject[] hitsArray = hitsList.ToArray();
                    OnInputDownGameObjects(position, inputType, hitsArray);
                }
            }
            // A separate raycast records the click target. On a miss, _lastGameObject keeps
            // whatever it held, which is null after any up.
            if ((OnInputClickGameObject != null || OnInputClickRaycastHit != null) && InputCamera != null)
            {
                RaycastHit hit;
                if (Physics.Raycast(InputCamera.ScreenPointToRay(position), out hit, _maxDistance, _layerMask, _interactWithTriggerRegions))
                {
                    _lastGameObject = hit.collider.gameObject;
                }
            }
        }

        /// <summary>
        /// Handles the called events when the mouse or finger is lifted up
        /// </summary>
        private void InputUp(Vector2 position, InputType inputType)
        {
            if (OnInputUp != null)
            {
                OnInputUp(position);
            }
            if (OnInputUpButton != null)
            {
                OnInputUpButton(position, inputType);
            }
            // The raycasting here mirrors InputDown but feeds the Up delegates.
            if ((OnInputUpGameObject != null || OnInputUpRaycastHit != null) && InputCamera != null)
            {
                RaycastHit hit;
                if (Physics.Raycast(InputCamera.ScreenPointToRay(position), out hit, _maxDistance, _layerMask, _interactWithTriggerRegions))
                {
                    if (OnInputUpGameObject != null)
                    {
                        OnInputUpGameObject(position, inputType, hit.collider.gameObject);
                    }
                    if(OnInputUpRaycastHit != null)
                    {
                        OnInputUpRaycastHit(position, inputType, hit);
                    }
                }
            }
            if ((OnInputUpGameObjects != null || OnInputUpRaycastHits != null) && InputCamera != null)
            {
                RaycastHit[] hits = Physics.RaycastAll(InputCamera.ScreenPointToRay(position), _maxDistance, _layerMask, _interactWithTriggerRegions);
                if (OnInputUpRaycastHits != null)
                {
                    OnInputUpRaycastHits(position, inputType, hits);
                }

                if (OnInputUpGameObjects != null && hits != null && hits.Length > 0)
                {
                    //Remove duplicates
                    List<GameObject> hitsList = new List<GameObject>();
                    for (int i = 0; i < hits.Length; i++)
                    {
                        GameObject hit = hits[i].collider.gameObject;
                        if (!hitsList.Contains(hit))
                        {
                            hitsList.Add(hit);
                        }
                    }
                    GameObject[] hitsArray = hitsList.ToArray();
                    OnInputUpGameObjects(position, inputType, hitsArray);
                }
            }
            // Example: a press over A released over A fires a click, but released over B it fires
            // none.
            if ((OnInputClickGameObject != null || OnInputClickRaycastHit != null) && InputCamera != null)
            {
                RaycastHit hit;
                if (Physics.Raycast(InputCamera.ScreenPointToRay(position), out hit, _maxDistance, _layerMask, _interactWithTriggerRegions))
                {
                    if(_lastGameObject == hit.collider.gameObject)
                    {
                        if (OnInputClickGameObject != null)
                        {
                            OnInputClickGameObject(position, inputType, hit.collider.gameObject);
                        }
                        if(OnInputClickRaycastHit != null)
                        {
                            OnInputClickRaycastHit(position, inputType, hit);
                        }
                    }
                }
            }
            // Cleared on every up, hit or miss, so each click needs its own fresh down.
            _lastGameObject = null;
        }

        /// <summary>
        /// Handles the called events when the mouse or the finger remains button down and the input is held
        /// </summary>
        private void InputHeld(Vector2 position, InputType inputType)
        {
            // The structure is the same as InputDown, without the click bookkeeping.
            if (OnInputHeld != null)
            {
                OnInputHeld(position);
            }
            if (OnInputHeldButton != null)
            {
                OnInputHeldButton(position, inputType);
            }
            if ((OnInputHeldGameObject != null || OnInputHeldRaycastHit != null) && InputCamera != null)
            {
                RaycastHit hit;
                if (Physics.Raycast(InputCamera.ScreenPointToRay(position), out hit, _maxDistance, _layerMask, _interactWithTriggerRegions))
                {
                    if (OnInputHeldGameObject != null)
                    {
                        OnInputHeldGameObject(position, inputType, hit.collider.gameObject);
                    }
                    if(OnInputHeldRaycastHit != null)
                    {
                        OnInputHeldRaycastHit(position, inputType, hit);
                    }
                }
            }
            if ((OnInputHeldGameObjects != null || OnInputHeldRaycastHits != null) && InputCamera != null)
            {
                RaycastHit[] hits = Physics.RaycastAll(InputCamera.ScreenPointToRay(position), _maxDistance, _layerMask, _interactWithTriggerRegions);
                if (OnInputHeldRaycastHits != null)
                {
                    OnInputHeldRaycastHits(position, inputType, hits);
                }

                // This return leaves the whole method, which is harmless because this block comes
                // last.
                if (OnInputHeldGameObjects == null)
                {
                    return;
                }

                if (hits != null && hits.Length > 0)
                {
                    //Remove duplicates
                    List<GameObject> hitsList = new List<GameObject>();
                    for (int i = 0; i < hits.Length; i++)
                    {
                        GameObject hit = hits[i].collider.gameObject;
                        if (!hitsList.Contains(hit))
                        {
                            hitsList.Add(hit);
                        }
                    }
                    GameObject[] hitsArray = hitsList.ToArray();
                    OnInputHeldGameObjects(position, inputType, hitsArray);
                }
            }
        }
        #region Keyboard
        private void ProcessKeyboard()
        {
            // Each enabled listener with an action is called on every processed frame with true or
            // false, not only when its key changes. keyState picks GetKey, GetKeyDown or GetKeyUp,
            // and the result is ORed with the alternate keys.
            for(int i = 0; i < _keyboardListeners.Count; i++)
            {
                if(_keyboardListeners[i].action != null && _keyboardListeners[i].isEnabled)
                {
                    switch(_keyboardListeners[i].keyState)
                    {
                        case KeyboardInput.State.Held:
                            // Example: with keyCode W and alternateKeys [UpArrow], the action gets
                            // true while either key is held.
                            bool held = Input.GetKey(_keyboardListeners[i].keyCode);
                            for(int j = 0; j < _keyboardListeners[i].alternateKeys.Count; j++)
                            {
                                held |= Input.GetKey(_keyboardListeners[i].alternateKeys[j]);
                            }
                            _keyboardListeners[i].action(held);
                            break;
                        case KeyboardInput.State.Down:
                            bool down = Input.GetKeyDown(_keyboardListeners[i].keyCode);
                            for(int j = 0; j < _keyboardListeners[i].alternateKeys.Count; j++)
                            {
                                down |= Input.GetKeyDown(_keyboardListeners[i].alternateKeys[j]);
                            }
                            _keyboardListeners[i].action(down);
                            break;
                        case KeyboardInput.State.Up:
                            bool up = Input.GetKeyUp(_keyboardListeners[i].keyCode);
                            for (int j = 0; j < _keyboardListeners[i].alternateKeys.Count; j++)
                            {
                                up |= Input.GetKeyUp(_keyboardListeners[i].alternateKeys[j]);
                            }
                            _keyboardListeners[i].action(up);
                            break;
                    }
                }
            }
        }
        #endregion
        #region Virtual Axes
        private void ProcessVirtualAxes()
        {
            // Each enabled listener receives the stored value on every processed frame; the value
            // persists until UpdateVirtualAxes changes it. A listener whose ID was never updated
            // is skipped, and its action must be non-null, since it is called without a check.
            for(int i = 0; i < _virtualAxesListeners.Count; i++)
            {
                if(_virtualAxesListeners[i].isEnabled)
                {
                    VirtualAxes axes;
                    if(_registeredVirtualAxes.TryGetValue(_virtualAxesListeners[i].axesID, out axes))
                    {
                        _virtualAxesListeners[i].action(axes.value);
                    }
                }
            }
        }
        #endregion
        #region Virtual Buttons
        private void ProcessVirtualButtons()
        {
            // Works like ProcessVirtualAxes: the last value set through UpdateVirtualButton is
            // repeated every frame until it is changed.
            for(int i = 0; i < _virtualButtonListeners.Count; i++)
            {
                if(_virtualButtonListeners[i].isEnabled)
                {
                    VirtualButton button;
                    if(_registeredVirtualButtons.TryGetValue(_virtualButtonListeners[i].buttonID, out button))
                    {
                        _virtualButtonListeners[i].action(button.value);
                    }
                }
            }
        }
        #endregion
        #region Mouse Input
        private void ProcessMouse()
        {
            // Over UI only CheckMouseUp runs, so a press that began outside UI still ends and
            // resets _lastInput. Downs, drags, scroll and hover are suppressed.
            if(IsUIBlockingMouse())
            {
                CheckMouseUp();
                return;
            }

            // Down runs before Up, so a press and release in the same frame gives Down then Up,
            // and the drag check then sees NONE and fires no Held.
            CheckMouseDown();

            CheckMouseUp();

            CheckMouseDrag();

            CheckScrollWheel();

            CheckMouseHover();
        }

        /// <summary>
        /// Only one new press is handled per frame, with left taking precedence over right and
        /// right over middle.
        /// </summary>
        private void CheckMouseDown()
        {
            //This prevents us from attempting to pan mid-zoom
            if (_lastInput == InputType.MIDDLE_MOUSE || _lastInput == InputType.LEFT_AND_RIGHT_MOUSE)
            {
                // No new press registers until CheckMouseUp moves the state off MIDDLE_MOUSE or
                // LEFT_AND_RIGHT_MOUSE.
                return;
            }
            if (Input.GetMouseButtonDown(0))
            {
                // Example: with right held, the state is RIGHT_MOUSE. A left press then switches
                // it to LEFT_AND_RIGHT_MOUSE and fires InputDown with that combined type.
                if (_lastInput == InputType.RIGHT_MOUSE)
                {
                    _lastInput = InputType.LEFT_AND_RIGHT_MOUSE;
                }
                else
                {
                    _lastInput = InputType.LEFT_MOUSE;
                }
                InputDown(Input.mousePosition, _lastInput);
                return;
            }
            if (Input.GetMouseButtonDown(1))
            {
                if (_lastInput == InputType.LEFT_MOUSE)
                {
                    _lastInput = InputType.LEFT_AND_RIGHT_MOUSE;
                }
                else
                {
                    _lastInput = InputType.RIGHT_MOUSE;
                }
                InputDown(Input.mousePosition, _lastInput);
                return;
            }
            if (Input.GetMouseButtonDown(2))
            {
                _lastInput = InputType.MIDDLE_MOUSE;
                InputDown(Input.mousePosition, InputType.MIDDLE_MOUSE);
                return;
            }
        }

        /// <summary>
        /// Held fires only while the button or buttons of the current state are still down. The
        /// combined state needs both left and right.
        /// </summary>
        private void CheckMouseDrag()
        {
            switch (_lastInput)
            {
                case InputType.LEFT_MOUSE:
                    if (Input.GetMouseButton(0))
                    {
                        InputHeld(Input.mousePosition, _lastInput);
                        return;
                    }
                    break;
                case InputType.RIGHT_MOUSE:
                    if (Input.GetMouseButton(1))
                    {
                        InputHeld(Input.mousePosition, _lastInput);
                        return;
                    }
                    break;
                case InputType.MIDDLE_MOUSE:
                    if (Input.GetMouseButton(2))
                    {
                        InputHeld(Input.mousePosition, _lastInput);
                        return;
                    }
                    break;
                case InputType.LEFT_AND_RIGHT_MOUSE:
                    bool left = Input.GetMouseButton(0);
                    bool right = Input.GetMouseButton(1);

                    if (left && right)
                    {
                        InputHeld(Input.mousePosition, _lastInput);
                        return;
                    }
                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// Single-button states use GetMouseButtonUp, so they end on the frame of release and reset
        /// to NONE before dispatch.
        /// </summary>
        private void CheckMouseUp()
        {
            switch (_lastInput)
            {
                case InputType.LEFT_MOUSE:
                    {
                        if (Input.GetMouseButtonUp(0))
                        {
                            _lastInput = InputType.NONE;
                            InputUp(Input.mousePosition, InputType.LEFT_MOUSE);
                            return;
                        }
                        break;
                    }
                case InputType.RIGHT_MOUSE:
                    {
                        if (Input.GetMouseButtonUp(1))
                        {
                            _lastInput = InputType.NONE;
                            InputUp(Input.mousePosition, InputType.RIGHT_MOUSE);
                            return;
                        }
                        break;
                    }
                case InputType.MIDDLE_MOUSE:
                    {
                        if (Input.GetMouseButtonUp(2))
                        {
                            _lastInput = InputType.NONE;
                            InputUp(Input.mousePosition, InputType.MIDDLE_MOUSE);
                            return;
                        }
                        break;
                    }
                // The combined state polls the current button state instead of Up flags. As soon
                // as either button is up, it fires one InputUp with LEFT_AND_RIGHT_MOUSE and falls
                // back to the button still held. Example: release right while holding left, and
                // you get Up(LEFT_AND_RIGHT_MOUSE) with the state set to LEFT_MOUSE. A later left
                // release then gives Up(LEFT_MOUSE), and no extra Down is fired.
                case InputType.LEFT_AND_RIGHT_MOUSE:
                    {
                        bool left = Input.GetMouseButton(0);
                        bool right = Input.GetMouseButton(1);

                        if (!left || !right)
                        {
                            InputUp(Input.mousePosition, InputType.LEFT_AND_RIGHT_MOUSE);
                            if (left)
                            {
                                _lastInput = InputType.LEFT_MOUSE;
                                return;
                            }
                            else if (right)
                            {
                                _lastInput = InputType.RIGHT_MOUSE;
                                return;
                            }
                            else
                            {
                                _lastInput = InputType.NONE;
                                return;
                            }
                        }
                        break;
                    }
            }
        }

        private void CheckScrollWheel()
        {
            if (OnInputScroll != null && Input.mouseScrollDelta != Vector2.zero)
            {
                OnInputScroll(Input.mouseScrollDelta);
            }
        }

        /// <summary>
        /// Runs on every unblocked frame and may cast up to two rays, one for the nearest hit and
        /// one for all hits.
        /// </summary>
        private void CheckMouseHover()
        {
            Vector2 position = Input.mousePosition;
            if (OnInputHover != null)
            {
                OnInputHover(position);
            }
            if ((OnInputHoverGameObject != null || OnInputHoverRaycastHit != null) && InputCamera != null)
            {
                RaycastHit hit;
                if (Physics.Raycast(InputCamera.ScreenPointToRay(Input.mousePosition), out hit, _maxDistance, _layerMask, _interactWithTriggerRegions))
                {
                    if (OnInputHoverGameObject != null)
                    {
                        OnInputHoverGameObject(position, hit.collider.gameObject);
                    }
                    if(OnInputHoverRaycastHit != null)
                    {
                        OnInputHoverRaycastHit(position, hit);
                    }
                }
            }
            if ((OnInputHoverGameObjects != null || OnInputHoverRaycastHits != null) && InputCamera != null)
            {
                RaycastHit[] hits = Physics.RaycastAll(InputCamera.ScreenPointToRay(Input.mousePosition), _maxDistance, _layerMask, _interactWithTriggerRegions);
                if (OnInputHoverRaycastHits != null)
                {
                    OnInputHoverRaycastHits(position, hits);
                }

                // This return leaves the method, which is harmless because this is the last block.
                if (OnInputHoverGameObjects == null)
                {
                    return;
                }

                if (hits != null && hits.Length > 0)
                {
                    //Remove duplicates
                    List<GameObject> hitsList = new List<GameObject>();
                    for (int i = 0; i < hits.Length; i++)
                    {
                        GameObject hit = hits[i].collider.gameObject;
                        if (!hitsList.Contains(hit))
                        {
                            hitsList.Add(hit);
                        }
                    }
                    GameObject[] hitsArray = hitsList.ToArray();
                    OnInputHoverGameObjects(position, hitsArray);
                }
            }
        }

        private bool IsUIBlockingMouse()
        {
            // Without an EventSystem in the scene, the pointer counts as never over UI.
            if(UnityEngine.EventSystems.EventSystem.current == null)
            {
                return false;
            }
            return UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject();
        }
        #endregion
        #region Touch Input
        /// <summary>
        /// Every touch goes through the same InputDown, InputUp and InputHeld as the mouse, with
        /// the TOUCH type. Only the begin phase is checked against UI, so a touch that starts on UI
        /// gets no Down but still gets Held and Up.
        /// </summary>
        private void ProcessTouch()
        {
            CheckTouchDown();

            CheckTouchUp();

            CheckTouchDrag();
        }

        private void CheckTouchDown()
        {
            // The loop would not run anyway; this just returns early.
            if (Input.touchCount <= 0)
            {
                return;
            }

            //Touch Pressed
            for (int i = 0; i < Input.touchCount; i++)
            {
                Touch touch = Input.GetTouch(i);

                if (touch.phase == TouchPhase.Began && !IsUIBlockingTouch(touch))
                {
                    InputDown(touch.position, InputType.TOUCH);
                }
            }
        }

        private void CheckTouchDrag()
        {
            if (Input.touchCount <= 0)
            {
                return;
            }

            // Pinch and rotate only look at the first two entries of Input.touches; further
            // fingers are ignored.
            if (Input.touchCount >= 2)
            {
                //Check for zooming
                Touch[] touches = Input.touches;
                Touch touch1 = touches[0];
                Touch touch2 = touches[1];
                if (touch1.phase == TouchPhase.Moved || touch2.phase == TouchPhase.Moved)
                {
                    //Pinch Out/In
                    Vector2 touch0deltaToTouch1 = touch1.position - touch2.position;
                    Vector2 prevTouchDeltaMag = (touch1.position - touch1.deltaPosition) - (touch2.position - touch2.deltaPosition);
                    float delta = touch0deltaToTouch1.magnitude - prevTouchDeltaMag.magnitude;
                    if (Mathf.Abs(delta) >= MIN_PINCH_DELTA_DISTANCE)
                    {
                        if (OnTouchPinch != null)
                        {
                            OnTouchPinch(touch1, touch2, delta);
                        }
                    }

                    //Rotate
                    float angleDelta1 = Vector2.SignedAngle(Vector2.right, touch2.position - touch1.position);
                    float angleDelta2 = Vector2.SignedAngle(Vector2.right, (touch2.position - touch2.deltaPosition) - (touch1.position - touch1.deltaPosition));
                    float angle = Mathf.DeltaAngle(angleDelta1, angleDelta2);
                    if (Mathf.Abs(angle) >= MIN_ROTATE_DELTA_DISTANCE)
                    {
                        if (OnTouchRotate != null)
                        {
                            OnTouchRotate(touch1, touch2, angle);
                        }
                    }
                }
            }

            //Check for drag
            for (int i = 0; i < Input.touchCount; i++)
            {
                Touch touch = Input.GetTouch(i);

                if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)
                {
                    InputHeld(touch.position, InputType.TOUCH);
                }
            }
        }

        /// <summary>
        /// Only the Ended phase triggers InputUp here.
        /// </summary>
        private void CheckTouchUp()
        {
            //Check for touch up
            for (int i = 0; i < Input.touchCount; i++)
            {
                Touch touch = Input.GetTouch(i);

                if (touch.phase == TouchPhase.Ended)
                {
                    InputUp(touch.position, InputType.TOUCH);
                }
            }
        }

        private bool IsUIBlockingTouch(Touch touch)
        {
            if (UnityEngine.EventSystems.EventSystem.current == null)
            {
                return false;
            }
            // The finger id lets the EventSystem test this particular touch instead of the mouse
            // pointer.
            return UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(touch.fingerId);
        }
        #endregion
        #endregion
        #region Public Methods
        /// <summary>
        /// Clears every public delegate, but leaves the keyboard, axes and button listener lists
        /// and the static virtual values untouched.
        /// </summary>
        public void ClearEvents()
        {
            OnInputClickGameObject = null;
            OnInputClickRaycastHit = null;

            OnInputDown = null;
            OnInputDownButton = null;
            OnInputDownGameObject = null;
            OnInputDownRaycastHit = null;
            OnInputDownGameObjects = null;
            OnInputDownRaycastHits = null;

            OnInputUp = null;
            OnInputUpButton = null;
            OnInputUpGameObject = null;
            OnInputUpRaycastHit = null;
            OnInputUpGameObjects = null;
            OnInputUpRaycastHits = null;

            OnInputHeld = null;
            OnInputHeldButton = null;
            OnInputHeldGameObject = null;
            OnInputHeldRaycastHit = null;
            OnInputHeldGameObjects = null;
            OnInputHeldRaycastHits = null;

            OnInputHover = null;
            OnInputHoverGameObject = null;
            OnInputHoverRaycastHit = null;
            OnInputHoverGameObjects = null;
            OnInputHoverRaycastHits = null;

            OnInputScroll = null;

            OnTouchPinch = null;
            OnTouchRotate = null;
        }

        /// <summary>
        /// Passing null makes InputCamera fall back to Camera.main on its next read.
        /// </summary>
        public void SetCamera(Camera camera)
        {
            InputCamera = camera;
        }

        /// <summary>
        /// Sets the maximum distance the raycasting will check for.
        /// Defaults to infinity
        /// </summary>
        public void SetMaxRaycastDistance(float maxDistance)
        {
            _maxDistance = maxDistance;
        }

        public void SetTriggerInteration(QueryTriggerInteraction interaction)
        {
            _interactWithTriggerRegions = interaction;
        }

        public void SetLayerMask(LayerMask mask)
        {
            // Forwards the mask's integer bits, so both overloads set the same field.
            SetLayerMask(mask.value);
        }

        public void SetLayerMask(int mask)
        {
            _layerMask = mask;
        }
        #endregion
        #region Virtual Axes
        /// <summary>
        /// Static, so code without an InputManager reference can publish values. The first call for
        /// an ID creates the entry, and a null ID makes the Dictionary throw.
        /// </summary>
        public static void UpdateVirtualAxes(string axesID, Vector2 inputValue)
        {
            if(_registeredVirtualAxes.ContainsKey(axesID))
            {
                _registeredVirtualAxes[axesID].value = inputValue;
            }
            else
            {
                VirtualAxes virtualAxes = new VirtualAxes();
                virtualAxes.value = inputValue;
                _registeredVirtualAxes.Add(axesID, virtualAxes);
            }
        }
        #endregion
        #region Virtual Buttons
        /// <summary>
        /// The value persists and is re-sent to listeners every frame, so a press must be ended by
        /// calling this again with false.
        /// </summary>
        public static void UpdateVirtualButton(string buttonID, bool inputValue)
        {
            if (_registeredVirtualButtons.ContainsKey(buttonID))
            {
                _registeredVirtualButtons[buttonID].value = inputValue;
            }
            else
            {
                VirtualButton virtualButton = new VirtualButton();
                virtualButton.value = inputValue;
                _registeredVirtualButtons.Add(buttonID, virtualButton);
            }
        }

        /// <summary>
        /// List semantics apply: registering the same object twice calls it twice per frame, and
        /// Remove drops only the first occurrence.
        /// </summary>
        public void RegisterVirtualButtonListener(VirtualButtonInput input)
        {
            _virtualButtonListeners.Add(input);
        }

        public void RemoveVirtualButton(VirtualButtonInput input)
        {
            _virtualButtonListeners.Remove(input);
        }

        public void ClearVirtualButtons()
        {
            _virtualButtonListeners.Clear();
        }
        #endregion
        #region Axes Listener
        public void RegisterVirtualAxesListener(VirtualAxesInput input)
        {
            _virtualAxesListeners.Add(input);
        }

        public void RemoveVirutalAxesListener(VirtualAxesInput input)
        {
            _virtualAxesListeners.Remove(input);
        }

        public void ClearAxesListeners()
        {
            _virtualAxesListeners.Clear();
        }
        #endregion
        #region Keyboard
        public void RegisterKeyboardListener(KeyboardInput input)
        {
            _keyboardListeners.Add(input);
        }

        public void RemoveKeyboardListener(KeyboardInput input)
        {
            _keyboardListeners.Remove(input);
        }

        public void ClearKeyboardListeners()
        {
            _keyboardListeners.Clear();
        }
        #endregion


        /// <summary>
        /// When false, both processing methods return before dispatch, so nothing fires; _lastInput
        /// and _lastGameObject keep their values meanwhile.
        /// </summary>
        public bool Enabled
        {
            get { return _enabled; }
            set{ _enabled = value; }
        }

        /// <summary>
        /// Unity's overloaded == treats a destroyed camera as null, which triggers a fresh
        /// Camera.main lookup. If none is found, every raycasting branch is skipped.
        /// </summary>
        private Camera InputCamera
        {
            get 
            {
                if(_inputCamera == null)
                {
                    _inputCamera = Camera.main;
                }
                return _inputCamera; 
            }
            set{ _inputCamera = value; }
        }
        #region Private Classes
        /// <summary>
        /// A reference type, so UpdateVirtualAxes can change the value in place inside the
        /// dictionary.
        /// </summary>
        private class VirtualAxes
        {
            public Vector2 value;
        }

        private class VirtualButton
        {
            public bool value;
        }
        #endregion
        #region Public Classes
        /// <summary>
        /// A reference type, so every manager given the same instance sees a used flag set by any
        /// earlier one.
        /// </summary>
        public class InputEvent
        {
            public bool used = false;
        }

        /// <summary>
        /// Polled every processed frame. action receives the combined result for keyCode and all
        /// alternateKeys, and is skipped when null or disabled.
        /// </summary>
        public class KeyboardInput
        {
            public enum State
            {
                Held,
                Down,
                Up
            }
            public State keyState;
            public KeyCode keyCode;

            public List<KeyCode> alternateKeys = new List<KeyCode>();
            public Action<bool> action;
            public bool isEnabled = true;
        }

        /// <summary>
        /// axesID must match a key given to UpdateVirtualAxes; until it does, the listener is never
        /// called.
        /// </summary>
        public class VirtualAxesInput
        {
            public string axesID;
            public Action<Vector2> action;
            public bool isEnabled = true;
        }

        /// <summary>
        /// buttonID must match a key given to UpdateVirtualButton; until it does, the listener is
        /// never called.
        /// </summary>
        public class VirtualButtonInput
        {
            public string buttonID;
            public Action<bool> action;
            public bool isEnabled = true;
        }
        #endregion
        /// <summary>
        /// The three single-button values equal the button indices passed to Input.GetMouseButton
        /// here: 0 for left, 1 for right and 2 for middle.
        /// </summary>
        public enum InputType
        {
            NONE = -1,
            LEFT_MOUSE = 0,
            RIGHT_MOUSE = 1,
            MIDDLE_MOUSE = 2,
            LEFT_AND_RIGHT_MOUSE = 3,
            TOUCH = 4
        }

        /// <summary>
        /// Compared against _updateType to choose which of the two processing methods runs.
        /// </summary>
        public enum UpdateType
        {
            UPDATE,
            FIXED_UPDATE
        }
    }

}
