/*
 * Labels one almanac list button and, on click, passes the index it was given to the owner's
 * callback; clicks before SetOnClickCallback do nothing.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class AlmanacButton : MonoBehaviour
{
	[ SerializeField ]
	private TextMeshProUGUI _textField;

	[ SerializeField ]
	private Button _button;

	private int                _buttonIndex;
	private Action< int > _onClickedCallback;

	public void SetText( string text )
	{
		_textField.text = text;
	}

	public void SetOnClickCallback( Action< int > onClicked, int buttonIndex )
	{
		_onClickedCallback = onClicked;
		_buttonIndex       = buttonIndex;
	}

	public void OnClick()
	{
		_onClickedCallback?.Invoke( _buttonIndex );
	}

}
