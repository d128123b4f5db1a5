using UnityEngine;

/** Helpers the whole game shares. */
public static class GameManager
{
	public static System.Random s_random = new System.Random();

	public static void SetLayerRecursively(GameObject gameObject, int layer)
	{
		gameObject.layer = layer;
		foreach (Transform child in gameObject.transform)
		{
			SetLayerRecursively(child.gameObject, layer);
		}
	}

	/** The raycast mask of one layer, by its name; 0 when the project has no layer of that name. */
	public static int GetLayerMask(string layerName)
	{
		int layer = LayerMask.NameToLayer(layerName);
		return layer < 0 ? 0 : 1 << layer;
	}

	/** Erases everything the game saved: quest progress, checkpoints, world states and settings. */
	public static void ClearSaveData()
	{
		PlayerPrefs.DeleteAll();
	}
}
