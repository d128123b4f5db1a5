using System.Collections.Generic;
using UnityEngine;

/** One facilitator-guide scenario, a prefab in Resources/BiasEvents: the quest it plays (a child of the prefab), the
 *  items the player starts with, the bias it shows, and the name of the level object whose GameActionChainActions
 *  is its intro. The running copy outlives the scene changes, as the quest it holds must. */
public class BiasEvent : MonoBehaviour
{
	public Quest m_quest;
	public List<int> m_inventory;
	public string m_biasEventName;
	public string m_biasEventDisplayName;
	public Sprite m_eventSprite;
	public Bias m_biasEventType;

	void Awake()
	{
		// Kept across scene loads so the quest and inventory stay available after the level
		// changes.
		DontDestroyOnLoad(gameObject);
	}
}
