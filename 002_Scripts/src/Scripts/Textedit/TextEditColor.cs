/*
 * Tints this object's mesh material black, or green when isLabel is set, once in Awake.
 */
using UnityEngine;

public class TextEditColor : MonoBehaviour {

	public bool isLabel = false;
	private Color TextColor;

	void Awake()
	{
		TextColor = Color.black;

		if(isLabel == true)
		{
			TextColor = Color.green;
		}

		transform.GetComponent<MeshRenderer>().material.SetColor("_Color",TextColor);
	}
}
