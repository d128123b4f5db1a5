using UnityEngine;

// @cond SHOWINAPI

/// <summary>
/// Test game save object for data that is structured per system (as opposed to per object) with RData. 
/// </summary>
public class GameSystem : MonoBehaviour {

    // Save data to be persisted for this system
    private SaveData mData;

    void Start() {
        mData = new SaveData();
    }

    void Update() {
    }

    /// <summary>
    /// Get the save data that needs to be persisted for this gameObject
    /// This is called when generating save game data and needs to return the data to save for this objects
    /// This must return an object
    /// </summary>
    public virtual object GetSaveData() {
        mData._iUser.name = "Test Data";
        return mData;
    }

    /// <summary>
    /// Restore this object with data loaded from a save game
    /// This is called when restoring a save game and needs to restore the state of this object to the loaded data
    /// </summary>
    /// <param name="toLoad">The (non-null) data we're restoring to</param>
    public virtual void LoadSaveData(object toLoad) {
        SaveData data = (SaveData)toLoad;
        mData._iUser.name = data._iUser.name;
    }

    /// <summary>
    /// Restore the object based on the directory the data was last stored to.  
    /// </summary>
    public virtual void LoadDirectoryData(object[] toLoad) {
    }

    /// <summary>
    /// Get the type object of the save data for this object
    /// This is called when generating save game data and needs to return the type of the save data for this object
    /// This must return a type object which typically is obtained from the typeof operator
    /// </summary>
    /// <returns>The System.Type to use when expanding the data for this object</returns>
    public virtual System.Type GetSaveDataType() {
        return typeof(SaveData);
    }

    /// <summary>
    /// Get the primary name for storing the serialized form of this gameObject's data
    /// It must return a valid object name that is a min of one character and has a max of 31
    /// and uses only a-Z, 0-9 or - and does not begin with -
    /// </summary>
    public virtual string GetName() {
        return "GameSystemGeneral";
    }

    /// <summary>
    /// Get the alternate name for storing the serialized form of this gameObject's data.
    /// It must return a valid object name that is a min of one character and has a max of 31
    /// and uses only a-Z, 0-9 or - and does not begin with -. It must also differ from the GetName()
    /// value.
    /// </summary>
    /// <returns>The alternate object name for the serialied form of this gameObject's data</returns>
    /// <remarks>
    /// A gameObject can actually write two copies of itself where the only difference is its base name.
    /// This is mostly useful for classes that serialize the object using RDataId for an id and can
    /// thus write alternate copies of itself as long as the base class has declared at least two
    /// ids with the same underlying type.
    /// If there is no alternate name then this should return null
    /// </remarks>
    public virtual string GetAltName() {
        return "GameSystemAlt";
    }
}
// @endcond
