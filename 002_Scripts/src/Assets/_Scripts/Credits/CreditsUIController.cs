/*
 * Plays the credits while active. Activation triggers the credits animation and hides the build
 * version; deactivation plays the title music and shows the build version again. Space, Escape or
 * a left click skip to idle, and ShowCredits can swap in the credits music first.
 */
using BriveNex.UI;
using UnityEngine;

public class CreditsUIController : UIController
{
	[ SerializeField ]
	private Animator _animator;

    [SerializeField]
    private AudioClip _creditsMusic;

    [SerializeField]
    private AudioClip _titleMusic;

    private const string IDLE_ANIMATION_TAG             = "Idle";
	private const string DISPLAY_CREDITS_ANIMATION_TAG  = "Display_Credits";

	protected override void UpdateView( bool wasActive, bool isActive )
	{
		base.UpdateView( wasActive, isActive );

		if ( isActive )
		{
			_animator.SetTrigger( DISPLAY_CREDITS_ANIMATION_TAG );
            _uiCanvas.GetController<BuildVersionUIController>().IsActive = false;
        }
		else
		{
            // Runs on every deactivation, whether the credits were skipped, completed or closed
            // elsewhere.
            MusicManager.PlayMusic( _titleMusic, true );
            _uiCanvas.GetController<BuildVersionUIController>().IsActive = true;
        }
	}
	
	private void Update()
	{
		if ( IsActive )
		{
			if ( 	Input.GetKeyDown( KeyCode.Space ) || 
					Input.GetKeyDown( KeyCode.Escape ) || 
					Input.GetMouseButtonDown( 0 ) )
			{
				_animator.SetTrigger( IDLE_ANIMATION_TAG );
				IsActive = false;
			}
		}
	}

	public void OnCreditsComplete()
	{
		IsActive = false;
	}

	public void ShowCredits( bool changeMusic = true )
	{
        // Passing false keeps whatever music is already playing.
        if( changeMusic )
            MusicManager.ChangeMusic( _creditsMusic );
        IsActive = true;
	}

}
