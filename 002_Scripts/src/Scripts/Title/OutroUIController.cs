using BriveNex.UI;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// Controller for the outro credits screen. Used to display epilogue description,
/// then time-based transition into credits update, rather than prompting user. 
/// </summary>
public class OutroUIController : UIController
{
	#region Variables
	[SerializeField]
	private AudioClip _creditsMusic;
	[SerializeField] private TextMeshProUGUI[] _textFields;
	[SerializeField] List<AudioClip> m_epilogueVO;
	#endregion

	#region Private Fields
	private int m_currScreenPtr;
	private float m_timer;
	private float m_maxEpilogueScreenTime = 15f;
	private bool m_fadeStarted;
	private float m_alpha;
	private Rect m_screenBounds;
	#endregion 

	public override void Init(UIManager manager, UICanvas canvas)
	{
		base.Init(manager, canvas);
		foreach (TextMeshProUGUI textField in _textFields)
		{
			textField.color = new Color(1f, 1f, 1f, 0f);
		}
	}

	protected override void UpdateView(bool wasActive, bool isActive)
	{
		base.UpdateView(wasActive, isActive);
		if (!wasActive & isActive)
		{
			MusicManager.StopMusicImmediately();
			m_currScreenPtr = 0; // Start from beginning of epilogue text.
			MusicManager.PlayVoiceOver(m_epilogueVO[m_currScreenPtr]);
			MusicManager.PlayMusic(_creditsMusic, false);
		}
	}

	private void Update()
	{
		if (IsActive)
		{
			m_maxEpilogueScreenTime = m_epilogueVO[m_currScreenPtr].length + 1f;
			if ( m_timer < m_maxEpilogueScreenTime)
			{
				m_timer += Time.deltaTime;
				if (!m_fadeStarted) // prevent double-instantiation for fade-in
				{
					m_fadeStarted = true;
					m_alpha = 0f;
				}
				else
				{
					m_alpha += 0.1f * Time.deltaTime;
					_textFields[m_currScreenPtr].color = new Color(1f, 1f, 1f, m_alpha);
				}
			}
			else
			{
				if (m_currScreenPtr == _textFields.Length - 1) // end of epilogue text
				{
					m_alpha -= 0.15f * Time.deltaTime; // hurry up!
					foreach (TextMeshProUGUI textField in _textFields)
					{
						textField.color = new Color(1f, 1f, 1f, m_alpha);
					}
					// slowly fade text out, so credits can wash the GUI
					// transition directly into credits controller.
					if (m_alpha <= 0f)
					{
						IsActive = false;
						_uiCanvas.GetController<CreditsUIController>().ShowCredits(false);
					}
				}
				else // more epilogue text remains
				{
					m_fadeStarted = false; // new text, new fade-in
					m_currScreenPtr++;
					MusicManager.PlayVoiceOver(m_epilogueVO[m_currScreenPtr]);
					m_timer = 0f;
				}
			}
		}
	}
}
