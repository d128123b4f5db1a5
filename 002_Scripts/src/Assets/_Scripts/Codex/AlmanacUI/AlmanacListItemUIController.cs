/*
 * Detail page for one bias. SetBias stores the bias, reads the examples the player has met from
 * PlayerPrefs, fills the header and description, and shows one pooled InGameExample per stored
 * key. From here the player can go back to the list or on to the resources page, which receives
 * the same bias. While this page is active it holds one count on MouseController.DisableMouse.
 */
using System.Collections.Generic;
using BriveNex.Localization;
using BriveNex.UI;
using TMPro;
using UnityEngine;

public class AlmanacListItemUIController : UIController
{
	[ SerializeField ]
	private TextMeshProUGUI _biasHeader;

	[ SerializeField ]
	private TextMeshProUGUI _biasDescription;

	[ SerializeField ]
	private GameObject _inGameExamplePrefab;

	[ SerializeField ]
	private Transform _exampleContainerTransform;

	private Bias               _selectedBias;
	private List< InGameExample > _inGameExamples;
	private List< string >        _encounteredExamples;

	public override void Init( UIManager manager, UICanvas canvas )
	{
		base.Init( manager, canvas );
		// The example pool starts empty here, so SetBias must not run before Init.
		_inGameExamples = new List< InGameExample >();
	}

	protected override void UpdateView( bool wasActive, bool isActive )
	{
		base.UpdateView( wasActive, isActive );

		// Incrementing on activation and decrementing on deactivation keeps the shared counter
		// balanced across the almanac pages.
		if ( isActive && !wasActive )
		{
			MouseController.DisableMouse++;
		}
		else if ( !isActive & wasActive )
		{
			MouseController.DisableMouse--;
		}
	}

	public void OnResourcesSelected()
	{
		Canvas.GetController< AlmanacResourcesUIController >().SetupBias( _selectedBias );
		Canvas.ShowController< AlmanacResourcesUIController >();
	}

	public void OnBackSelected()
	{
		Canvas.ShowController< AlmanacListUIController >();
	}

	public void SetBias( Bias bias )
	{
		_selectedBias = bias;
		// Examples are stored under the bias name in upper case as colon-separated keys, e.g.
		// "K1:K2" gives two examples; a missing entry reads as an empty string.
		string encounteredExamples = PlayerPrefs.GetString( _selectedBias.GetName().ToUpper() );
        if (encounteredExamples != "")
        {
			string[ ] examples = encounteredExamples.Split( ':' );
			_encounteredExamples = new List< string >();
			foreach ( string exampleKey in examples )
			{
				_encounteredExamples.Add( exampleKey );
			}
        }
        else
        {
			// A null list makes the loop below show no examples.
			_encounteredExamples = null;
        }

		_biasHeader.text               = _selectedBias.GetTitleText();
		string descriptionText = _selectedBias.GetDescriptionText();
        _biasDescription.text = descriptionText;
		
		// Hide every pooled example first so entries from a previously shown bias don't linger.
		foreach ( InGameExample example in _inGameExamples )
		{
			example.gameObject.SetActive( false );
		}

		int exampleCounter = 0;
		for ( int i = 0; _encounteredExamples != null && i < _encounteredExamples.Count; i++ )
		{
			string key = _encounteredExamples[ i ];
			exampleCounter += 1;

			InGameExample example = null;
			if ( _inGameExamples.Count > exampleCounter )
			{
				example = _inGameExamples[ exampleCounter ];
			}
			else
			{
				GameObject exampleGO = Instantiate( _inGameExamplePrefab );
				exampleGO.transform.SetParent( _exampleContainerTransform, false );

				example = exampleGO.GetComponent< InGameExample >();
				_inGameExamples.Add( example );
			}

			example.SetDescription( key );
			example.gameObject.SetActive( true );
		}
	}

}
