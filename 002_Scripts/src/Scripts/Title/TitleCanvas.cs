/*
 * When enabled, places the main camera at a fixed title view and fades in. It then shows the menus
 * unless chapter select is already open, and starts the outro when flagged.
 */
using BriveNex.UI;
using UnityEngine;

public class TitleCanvas : UICanvas
{
	/// <summary>
	/// One-shot flag that is cleared right after the outro controller is activated.
	/// </summary>
	public static bool DisplayEpilogue;

	public override void Enable()
	{
		base.Enable();
		Camera.main.transform.position = new Vector3(-24.8f, 9.7f, -3.3f);
		Camera.main.transform.eulerAngles = new Vector3(36.5f, -121.3f, 0f);
		Camera.main.fieldOfView = 50;

		InGameFadeOverlayUIController.Instance.FadeIn(1f);

		if (GetController<FacilitatorGuideChapterSelectUIController>().IsActive)
		{
			return;
		}
		ShowController<TitleNavUIController>();
		ShowController<BuildVersionUIController>();
		if (!DisplayEpilogue)
		{
			InGameFadeOverlayUIController.Instance.FadeIn(1f);
			return;
		}
		GetController<OutroUIController>().IsActive = true;
		DisplayEpilogue = false;

	}
}
