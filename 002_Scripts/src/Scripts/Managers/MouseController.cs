using UnityEngine;

/** Gate and router of the player's mouse input in the world. Menus, popups and conversations raise DisableMouse while
 *  they are open; scripted sequences disable player input. While both allow it, a left click in the world walks the
 *  player there, and a click on an NPC or an interactable item also selects it, so that reaching it starts the
 *  conversation or the item's purpose (see PlayerCharacterController.OnTriggerEnter). */
public class MouseController : MonoBehaviour
{
	public static int DisableMouse = 0;

	private static bool m_playerInputDisabled = false;

	// WorldSpaceClickManager clears its listeners in its Awake, so they are registered here, after every Awake.
	void Start()
	{
		WorldSpaceClickManager.ListenForObjectClick(WorldSpaceClickManager.MouseButton.Left, OnWorldClicked);
	}

	public static void EnablePlayerInput()
	{
		m_playerInputDisabled = false;
	}

	public static void DisablePlayerInput()
	{
		m_playerInputDisabled = true;
	}

	/** True while player input is disabled. */
	public static bool PlayerInputStatus()
	{
		return m_playerInputDisabled;
	}

	private static void OnWorldClicked(RaycastHit hit)
	{
		if (DisableMouse > 0 || m_playerInputDisabled || Quest.playerCharacter == null)
		{
			return;
		}

		PlayerCharacterController player = Quest.playerCharacter.GetComponent<PlayerCharacterController>();
		if (player == null)
		{
			return;
		}

		Character character = hit.collider.GetComponentInParent<Character>();
		InteractableItem item = hit.collider.GetComponentInParent<InteractableItem>();
		player.SetSelectedCharacter(character != Quest.playerCharacter ? character : null);
		player.SetSelectedObject(item != null ? item.gameObject : null);
		player.HandlePlayerMovement(hit);
	}
}
