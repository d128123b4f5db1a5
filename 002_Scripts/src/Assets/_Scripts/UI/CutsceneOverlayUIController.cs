/*
 * Drives a cutscene overlay through animator triggers and swaps it with the in-game inventory.
 * Showing activates this controller, triggers the on animation and hides the inventory. Hiding
 * triggers the off animation and shows the inventory again.
 */
using BriveNex.UI;
using UnityEngine;

public class CutsceneOverlayUIController : UIController
{
	private const string ON_ANIMATION_TAG = "Cutscene_Overlay_On";
	private const string ON_IMMEDIATE_ANIMATION_TAG = "Cutscene_Overlay_On_Immediate";
	private const string OFF_ANIMATION_TAG = "Cutscene_Overlay_Off";
	private const string OFF_IMMEDIATE_ANIMATION_TAG = "Cutscene_Overlay_Off_Immediate";

	[ SerializeField ]
	private Animator _animator;
	
	private static CutsceneOverlayUIController _instance;
	public static CutsceneOverlayUIController Instance
	{
		get { return _instance; }
	}

	public override void Init(UIManager manager, UICanvas canvas)
	{
		base.Init(manager, canvas);
		_instance = this;
	}
	
	public void ShowOverlay(bool immediate = false)
	{
		if (!IsActive)
		{
			IsActive = true;
		}

		// If layer 0 is already in the on state, nothing is triggered and the inventory is left as
		// it is.
		if (_animator.GetCurrentAnimatorStateInfo(0).IsName("cutscene-overlay-on"))
		{
			return;
		}
		if (immediate)
		{
			_animator.SetTrigger(ON_IMMEDIATE_ANIMATION_TAG);
		}
		else
		{
			_animator.SetTrigger(ON_ANIMATION_TAG);
		}
		_uiCanvas.GetController<InGameInventoryItemsUIController>().HideInventory();
	}

	/// <summary>
	/// Leaves the controller active; only the animator state and the inventory change.
	/// </summary>
	public void HideOverlay(bool immediate = false)
	{
		if (_animator.GetCurrentAnimatorStateInfo(0).IsName("cutscene-overlay-off"))
		{
			return;
		}
		if (immediate)
		{
			_animator.SetTrigger(OFF_IMMEDIATE_ANIMATION_TAG);
		}
		else
		{
			_animator.SetTrigger(OFF_ANIMATION_TAG);
		}
		_uiCanvas.GetController<InGameInventoryItemsUIController>().ShowInventory();
	}

	public bool IsOverlayOn()
	{
		// Checks the animator state name on layer 0, not the trigger names above.
		return _animator.GetCurrentAnimatorStateInfo(0).IsName("cutscene-overlay-on");
	}
}
