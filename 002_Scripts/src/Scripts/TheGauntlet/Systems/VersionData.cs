using UnityEngine;

#region XML Version
// struct is wierd for xml serialization...
public class VersionData
{
	public Version _iUser;
	
	public VersionData()
	{
		_iUser.version = 0.0f;
	}
	
	public struct Version
	{ 
		public float version; 
	}
}

#endregion
