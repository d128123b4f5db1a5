using UnityEngine;
using UnityEngine.SceneManagement;

/** On the "Main Game" bootstrap scene: once the persistent managers are up, it sends the player to the main menu,
 *  unless the DevTools started the game from a level scene and go back to that level themselves. */
public class GoToMainMenu : MonoBehaviour
{
	public static bool devToolStart = false;

	void Start()
	{
		if (!devToolStart)
		{
			SceneManager.LoadScene("Main Menu");
		}
	}
}
