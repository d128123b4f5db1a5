/*
 * Enabling this canvas activates its game-over controller; disabling it does nothing.
 */
using BriveNex.UI;

public class GameOverCanvas : UICanvas
{
    public override void Enable()
    {
        this.GetController<GameOverUIController>().IsActive = true;
    }

    public override void Disable()
    {
    }
}
