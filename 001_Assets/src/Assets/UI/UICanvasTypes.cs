namespace BriveNex.UI
{
    // Each member is the class name of a UICanvas, resolved through UIUtilities.GetType.
    public enum UICanvasTypes
    {
        InGameCanvas,
        TitleCanvas,
        GameOverCanvas
    }
}
