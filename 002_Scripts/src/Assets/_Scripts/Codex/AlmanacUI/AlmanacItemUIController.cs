/*
 * Holds serialized text fields for a bias title, description and examples; it has no behavior.
 */
using UnityEngine;
using UnityEngine.UI;

public class AlmanacItemUIController : MonoBehaviour
{
	[ SerializeField ]
	private Text _biasItemTitle;

	[ SerializeField ]
	private Text _biasItemDescription;

	[ SerializeField ]
	private Text[ ] _biasItemInGameExample;
}
