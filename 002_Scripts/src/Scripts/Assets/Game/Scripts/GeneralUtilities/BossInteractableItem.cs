using UnityEngine;

/** A world object of a boss battle: reaching it runs the GameAction the designer set on it. */
public class BossInteractableItem : MonoBehaviour
{
	public GameAction m_bossAction;

	public void HandleInteractableItemPurpose()
	{
		if (m_bossAction != null)
		{
			m_bossAction.Execute();
		}
	}
}
