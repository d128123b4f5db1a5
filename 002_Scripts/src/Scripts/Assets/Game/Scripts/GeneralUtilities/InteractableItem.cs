using System.Collections.Generic;
using UnityEngine;

/** A world object the player can walk to and use: reaching it opens the option popup with its name and options.
 *  An item important for the current quest shows the quest's interactable-object marker over it. */
public class InteractableItem : MonoBehaviour
{
	public string m_interactableItemName;
	public bool m_importantForQuest;
	public List<InteractableItemOption> m_interactableItemOptions = new List<InteractableItemOption>();

	public static bool PopupWindowOpen = false;

	private GameObject m_questObjectiveIndicator;

	void Start()
	{
		if (m_importantForQuest && QuestManager.m_singleton != null && QuestManager.m_singleton.m_importantQuestInteractableObjectNotification != null)
		{
			m_questObjectiveIndicator = Instantiate(QuestManager.m_singleton.m_importantQuestInteractableObjectNotification, transform);
		}
	}

	public void DisplayQuestObjectiveIndicator(bool display)
	{
		if (m_questObjectiveIndicator != null)
		{
			m_questObjectiveIndicator.SetActive(display);
		}
	}

	public void HandleInteractableItemPurpose()
	{
		if (PopupWindowOpen || InGameOptionPopupUIController.Instnace == null)
		{
			return;
		}

		PopupWindowOpen = true;
		InGameOptionPopupUIController.Instnace.OpenDialog(this);
	}
}
