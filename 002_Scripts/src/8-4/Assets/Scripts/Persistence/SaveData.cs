// @cond SHOWINAPI

/// <summary>
/// Class to hold save game data
/// </summary>
public class SaveData {
    public DemoData _iUser;

    // This is an embedded class to test embedded data structures
    public struct DemoData {
        public string name;
    }
}
// @endcond
