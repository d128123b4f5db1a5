/*
 * Resources page for one bias. SetupBias sets the header and turns each non-empty line of the
 * bias's reference text into a localized entry shown on a pooled InGameExample. Entries are reused
 * by position and extra ones are hidden, so a shorter list shown after a longer one leaves no
 * stale rows.
 */
using System.Collections.Generic;
using BriveNex.Localization;
using BriveNex.UI;
using TMPro;
using UnityEngine;

public class AlmanacResourcesUIController : UIController
{
	[ SerializeField ]
	private TextMeshProUGUI _header;

	[ SerializeField ]
	private GameObject _inGameExamplePrefab;

	[ SerializeField ]
	private Transform _resourcesParentTransform;

	private List< InGameExample > _inGameExamples;

	public override void Init( UIManager manager, UICanvas canvas )
	{
		base.Init( manager, canvas );
		_inGameExamples = new List< InGameExample >();
	}

	protected override void UpdateView( bool wasActive, bool isActive )
	{
		base.UpdateView( wasActive, isActive );

		if ( isActive && !wasActive )
		{
			MouseController.DisableMouse++;
		}
		else if ( !isActive & wasActive )
		{
			MouseController.DisableMouse--;
		}
	}

	public void OnBackSelected()
	{
		Canvas.ShowController< AlmanacListItemUIController >();
	}

	public void OnCloseSelected()
	{
	}

	public void SetupBias( Bias bias )
	{
		_header.text = bias.GetTitleText();

		foreach ( InGameExample example in _inGameExamples )
		{
			example.gameObject.SetActive( false );
		}

		// Splits on both line-ending styles and drops empty entries; e.g. "A\r\nB\n\nC" yields
		// three lines: A, B and C.
		string[] splitText = bias.GetReferenceText().Split(new[] { "\n", "\r\n" }, System.StringSplitOptions.RemoveEmptyEntries);
		int resourceCount = splitText.Length;
		for ( int i = 0; i < resourceCount; i++ )
		{
			InGameExample inGameExample = null;
			// Reuse the pooled entry at this position when one exists; otherwise create one under
			// the parent and add it to the pool.
			if ( _inGameExamples.Count > i )
			{
				inGameExample = _inGameExamples[ i ];
			}
			else
			{
				GameObject exampleGO = Instantiate( _inGameExamplePrefab );
				exampleGO.transform.SetParent( _resourcesParentTransform, false );

				inGameExample = exampleGO.GetComponent< InGameExample >();
				_inGameExamples.Add( inGameExample );
			}

			string localizedSplitText = LocalizationManager.GetLocalizedString(splitText[i]);

            inGameExample.SetDescription( localizedSplitText );
			inGameExample.gameObject.SetActive( true );
		}
	}

}
