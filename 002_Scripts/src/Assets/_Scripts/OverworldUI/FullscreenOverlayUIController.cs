/*
 * Full-screen image overlay with a next button, exposed as a static instance that is set in Init.
 * ShowImage sets the sprite and the action the next button runs; it does not activate the
 * controller itself.
 */
using System;
using BriveNex.UI;
using UnityEngine;
using UnityEngine.UI;

public class FullscreenOverlayUIController : UIController
{
	private static FullscreenOverlayUIController _singleton;

	[ SerializeField ]
	private Image   _overlayImage;

	[ SerializeField ]
	private Button _nextButton;

	private Action _callback;

	/// <summary>
	/// Null until Init has run.
	/// </summary>
	public static FullscreenOverlayUIController Instance
	{
		get { return _singleton; }
	}

	public override void Init( UIManager manager, UICanvas canvas )
	{
		base.Init( manager, canvas );
		_singleton = this;

		_nextButton.onClick.AddListener( OnNextButtonPressed );
	}

	public void ShowImage( Sprite image, Action callback )
	{
		_overlayImage.sprite = image;
		_callback            = callback;
	}

	public void ShowButton( bool enabled )
	{
		_nextButton.gameObject.SetActive( enabled );
	}

	private void OnNextButtonPressed()
	{
		_callback?.Invoke();
	}
}
