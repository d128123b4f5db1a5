/*
 * Turns pointer drags on a UI element into a clamped thumb position and reports it each frame as
 * joystick input. OnPointerDown marks the stick pressed and forwards to OnDrag, which maps the
 * screen point into this RectTransform's local space, clamps it within MovementRange of the rest
 * position, and pins any disabled axis. Update reads the thumb's anchored position every frame,
 * applies inversion and the deadzone, and raises both callbacks whether or not the stick is
 * pressed. The rest position is captured in Start and must be re-read with ResetCenterPosition if
 * the thumb's resting place changes.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace BriveNex.UI
{
    public class Joystick : MonoBehaviour, IDragHandler, IPointerDownHandler, IPointerUpHandler
    {
        /// <summary>
        /// Receives the pressed flag, the unit direction after the deadzone (zero inside it) and
        /// the raw 0 to 1 distance measured before the deadzone.
        /// </summary>
        public Action<bool, Vector2, float> OnUpdateNormalizedOffset;
        public Action<bool, Vector2> OnUpdateOffset;

        public AxisOption axesToUse = AxisOption.Both;

        [SerializeField] private RectTransform _thumb;

        [SerializeField] private float _deadzone = 0.1f;
        [SerializeField] private float MovementRange = 100;
        [SerializeField] private bool radialClamp = true;
        [SerializeField] private bool returnOnRelease = true;

        private Vector2 m_StartPos;
        private bool m_UseX, m_UseY;
        private bool m_IsPressed = false;

        private RectTransform _myRectTransform;

        [SerializeField] private bool _invertVertical;
        public bool InvertVertical { get { return _invertVertical; } set { _invertVertical = value; } }
        [SerializeField] private bool _invertHorizontal;
        public bool InvertHorizontal { get { return _invertHorizontal; } set { _invertHorizontal = value; } }

        // Use this for initialization
        private void Start()
        {
            if (_thumb == null)
            {
                Debug.LogError("Joystick requires a thumb object!");
                gameObject.SetActive(false);
                return;
            }

            _myRectTransform = GetComponent<RectTransform>();

            ResetCenterPosition();
        }

        public void ResetCenterPosition()
        {
            m_StartPos = _thumb.anchoredPosition;
        }

        void Update()
        {
            m_UseX = (axesToUse == AxisOption.Both || axesToUse == AxisOption.OnlyHorizontal);
            m_UseY = (axesToUse == AxisOption.Both || axesToUse == AxisOption.OnlyVertical);

            UpdateVirtualAxes(_thumb.anchoredPosition);
        }

        public void OnDrag(PointerEventData data)
        {
            Vector2 newPos;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(_myRectTransform, data.position, data.pressEventCamera, out newPos);

            if (radialClamp)
            {
                // Limits the offset to a circle around the rest position: an offset of (150, 0)
                // with range 100 becomes (100, 0).
                newPos = Vector2.ClampMagnitude(newPos - m_StartPos, MovementRange) + m_StartPos;
            }
            else
            {
                // Clamps each axis separately, so the reachable area is a square and a diagonal
                // can reach about 1.41 times the range.
                newPos -= m_StartPos;
                newPos.x = Mathf.Clamp(newPos.x, -MovementRange, MovementRange) + m_StartPos.x;
                newPos.y = Mathf.Clamp(newPos.y, -MovementRange, MovementRange) + m_StartPos.y;
            }

            if (!m_UseX)
                newPos.x = m_StartPos.x;

            if (!m_UseY)
                newPos.y = m_StartPos.y;

            _thumb.anchoredPosition = newPos;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // Draws the thumb above its siblings.
            _thumb.SetAsLastSibling();
            m_IsPressed = true;
            OnDrag(eventData);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            m_IsPressed = false;

            if (returnOnRelease)
                _thumb.anchoredPosition = m_StartPos;
        }

        void UpdateVirtualAxes(Vector2 value)
        {
            var delta = value - m_StartPos;

            // Fraction of MovementRange covered, kept within 0 to 1 by InverseLerp.
            var magnitude = Mathf.InverseLerp(0f, MovementRange, delta.magnitude);

            if(_invertVertical)
                delta.y *= -1;

            if (_invertHorizontal)
                delta.x *= -1;

            if (magnitude < _deadzone)
            {
                delta = Vector2.zero;
            }
            else
            {
                // Rescales the part past the deadzone to 0 to 1: with deadzone 0.1, a thumb 55 of
                // 100 units out gives (0.55 - 0.1) / 0.9 = 0.5.
                delta = delta.normalized * ((magnitude - _deadzone) / (1 - _deadzone));
            }

            OnUpdateNormalizedOffset?.Invoke(m_IsPressed, delta.normalized, magnitude);
            OnUpdateOffset?.Invoke(m_IsPressed, delta);
        }

        public enum AxisOption
        {
            // Options for which axes to use
            Both, // Use both
            OnlyHorizontal, // Only horizontal
            OnlyVertical // Only vertical
        }
    }
}
