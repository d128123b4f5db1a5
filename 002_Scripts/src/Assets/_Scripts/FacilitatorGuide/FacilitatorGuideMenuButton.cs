/*
 * A guide menu button that reports its fixed index through a callback. SetupButton sets the image,
 * label and callback and shows the button. ShowMenuButton(false) hides the images, makes the text
 * transparent and drops the callback, while Disable only blocks clicks and keeps both.
 */
using System;
using BriveNex.Localization;
using BriveNex.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class FacilitatorGuideMenuButton : MonoBehaviour
{
	[ SerializeField ]
	private Image _menuImage;

	[ SerializeField ]
	private Image _buttonImage;
	
	[ SerializeField ]
	private Button _button;
	
	[ SerializeField ]
	private TextMeshProUGUI _buttonText;

	private int _index;
	private Action< int > _callback;

	/// <summary>
	/// Adds the click listener, so call it once per button before the button is used.
	/// </summary>
	public void Initialize( int index )
	{
		_index = index;

		_button.onClick.AddListener( OnButtonClicked );
	}

	public void ShowMenuButton( bool enabled )
	{
		_menuImage.enabled = enabled;
		_buttonImage.enabled = enabled;
		_button.interactable = enabled;

		if ( enabled )
		{
			_buttonText.color = Color.white;
		}
		else
		{
			_buttonText.color = new Color( 1, 1, 1, 0 );
			_callback = null;
		}
	}

	public void SetupButton( Sprite menuImage, string text, Action< int > callback )
	{
		_menuImage.sprite = menuImage;
		_buttonText.text = text;
		_callback = callback;

		ShowMenuButton( true );
	}

	public void Disable()
	{
		_button.interactable = false;
	}

	private void OnButtonClicked()
	{
		_callback?.Invoke( _index );
	}
}
