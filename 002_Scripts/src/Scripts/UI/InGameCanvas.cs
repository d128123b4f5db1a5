/*
 * On enable, this in-game canvas shows the HUD, notification and inventory controllers, publishes
 * itself as the static instance, and hides the HUD menus.
 */
using BriveNex.UI;
using UnityEngine;

public class InGameCanvas : UICanvas
{
    private static InGameCanvas _instance;
    public static InGameCanvas Instance
    {
        get { return _instance; }
    }

    public override void Enable()
    {
        base.Enable();
        ShowController<InGameHUDUIController>();
        ShowController<InGameNotificationUIController>();
        ShowController<InGameInventoryItemsUIController>();
        _instance = this;

        GetController<InGameHUDUIController>().ToggleMenusVisible(false, false);
    }
}
