/*
 * Rebuilds the almanac list on every view change. Old buttons are destroyed, then one button is
 * made for each encountered bias from BiasManager, and the no-biases message stays visible only if
 * no bias qualifies. Selecting a button passes its bias to the detail page and deactivates this
 * list.
 */
using System.Collections.Generic;
using BriveNex.UI;
using UnityEngine;

public class AlmanacListUIController : UIController
{
	[ SerializeField ]
	private GameObject _almanacButtonPrefab;

	[ SerializeField ]
	private Transform _almanacListTransform;

	[ SerializeField ]
	private GameObject _noBiasesMessage;

	private List< Bias > _biasDefinitions;

	private const string ALMANAC_RESOURCES_PATH = "Bias/Definitions/";

	protected override void UpdateView( bool wasActive, bool isActive )
	{
		base.UpdateView( wasActive, isActive );

		for ( int i = 0; i < _almanacListTransform.childCount; i++ )
		{
			// Destroy is deferred to the end of the frame, so childCount stays fixed while this
			// loop walks the old buttons.
			Destroy( _almanacListTransform.GetChild( i ).gameObject );
		}

		int buttonIndex = 0;
		_biasDefinitions = new List< Bias >();
        _noBiasesMessage.SetActive(true);

        foreach ( GameObject prefab in BiasManager.m_singleton.mBiasDefinitions )
        {
            Bias resource = prefab.GetComponent< Bias >();
			bool encountered = resource.GetEncountered();
            if ( resource != null & encountered )

            {
                _noBiasesMessage.SetActive(false);
                _biasDefinitions.Add( resource );
                var buttonGo     = Instantiate( _almanacButtonPrefab );
                buttonGo.transform.SetParent( _almanacListTransform, false );
                var almanacButton = buttonGo.GetComponent< AlmanacButton >();
                string biasTitle = resource.GetTitleText();
                almanacButton.SetText( biasTitle );
                // buttonIndex rises only when a bias is added, so it always equals that bias's
                // position in _biasDefinitions.
                almanacButton.SetOnClickCallback( OnBiasSelected, buttonIndex );
                buttonIndex++;
            }
		}

		// The mouse-disable counter changes only on real transitions, not when the view refreshes
		// in the same state.
		if ( isActive && !wasActive )
		{
			MouseController.DisableMouse++;
		}
		else if ( !isActive & wasActive )
		{
			MouseController.DisableMouse--;
		}
	}

	public void OnBiasSelected( int i )
	{
		Canvas.GetController< AlmanacListItemUIController >().SetBias( _biasDefinitions[ i ] );
		Canvas.ShowController< AlmanacListItemUIController >();
		IsActive = false;
	}

}
