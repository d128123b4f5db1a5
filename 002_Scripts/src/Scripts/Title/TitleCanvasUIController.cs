/*
 * Component whose Start and Update methods have empty bodies.
 */
using BriveNex.UI;
using UnityEngine;

public class TitleCanvasUIController : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}
}
