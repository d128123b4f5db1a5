/*
 * A toggle row that shows a localized bias tag and calls back with its index when switched on;
 * switching it off sends nothing. Interactable only changes whether the player can use it.
 */
using System;
using BriveNex.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BiasToggle : MonoBehaviour
{
	[ SerializeField ]
    private TextMeshProUGUI _description;

	[ SerializeField ]
	private Toggle _toggle;

	private int _toggleIndex;
	private Action< int > _callback;

	public void SetupToggle( int toggleIndex, string biasTag, Action< int > callback )
	{
		string biasResourceTag = LocalizationManager.GetLocalizedString( biasTag );
		_description.text      = biasResourceTag;

		_toggleIndex = toggleIndex;
		_callback    = callback;

		_toggle.onValueChanged.AddListener( OnToggleSelected );
	}

	public void Interactable( bool enabled )
	{
		_toggle.interactable = enabled;
	}

	private void OnToggleSelected( bool enabled )
	{
		// Only the change from off to on is reported.
		if ( enabled )
		{
			_callback.Invoke( _toggleIndex );
		}
	}
}
