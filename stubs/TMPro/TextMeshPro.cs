// Stand-in for TextMesh Pro (namespace TMPro): its text components keep their string and colour; nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
	public abstract class TMP_Text : Graphic
	{
		[SerializeField] string m_text = "";
		public string text { get { return m_text; } set { m_text = value ?? ""; } }
	}

	public class TextMeshProUGUI : TMP_Text { }

	public class TextMeshPro : TMP_Text { }
}
