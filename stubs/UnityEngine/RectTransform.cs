// Stand-in for the Unity engine (UnityEngine): RectTransform, the Transform of UI objects.
namespace UnityEngine
{
	public sealed class RectTransform : Transform
	{
		Vector2 m_anchoredPosition;
		public Vector2 anchoredPosition { get { return m_anchoredPosition; } set { m_anchoredPosition = value; localPosition = new Vector3(value.x, value.y, localPosition.z); } }
	}
}
