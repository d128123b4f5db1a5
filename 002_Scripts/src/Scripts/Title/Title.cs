/*
 * On start, asks the UI manager to show the title canvas.
 */
using BriveNex.UI;
using UnityEngine;

public class Title : MonoBehaviour
{
	[SerializeField]
	private UIManager _uiManager;

	public void Start()
	{
		_uiManager.ShowCanvas<TitleCanvas>();
	}
}
