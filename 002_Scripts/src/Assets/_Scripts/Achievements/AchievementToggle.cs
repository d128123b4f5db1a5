/*
 * Fills an achievement row from localization keys and shows it. An unlocked row gets white text, a
 * visible stroke and an empty description. A locked one keeps its localized description in grey,
 * with the stroke hidden.
 */
using BriveNex.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class AchievementToggle : MonoBehaviour
{
	[ SerializeField ]
	private TextMeshProUGUI _title;
    [ SerializeField ]
    private TextMeshProUGUI _description;
    [ SerializeField ]
    private GameObject _stroke;

	[ SerializeField ]
	private Toggle _toggle;

	public void SetupToggle( string title, string description, bool isOn )
	{
		string localizedDescription = LocalizationManager.GetLocalizedString( description );
		_description.text = localizedDescription;

		string localizedTitle = LocalizationManager.GetLocalizedString( title );
		_title.text = localizedTitle;

		if ( isOn )
		{
			_title.color = Color.white;
			_description.color = Color.white;
			// Unlocked rows clear the description that was set just above, so only the title is
			// left.
			_description.text = string.Empty;
            _stroke.gameObject.SetActive( true );
        }
		else
		{
			_title.color = new Color( 0.5882353f, 0.5882353f, 0.5882353f );
			_description.color = new Color( 0.5882353f, 0.5882353f, 0.5882353f );
            _stroke.gameObject.SetActive( false );
        }

		gameObject.SetActive( true );
	}

}
