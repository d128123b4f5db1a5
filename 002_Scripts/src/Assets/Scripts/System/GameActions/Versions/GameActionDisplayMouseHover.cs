/*
 * Creates one marker object at start and places it over the spawner's character while that
 * character is the player's current conversation partner, spinning it there; at all other times
 * its renderer is hidden. The character is fetched in Update and kept once found.
 */
using UnityEngine;

public class GameActionDisplayMouseHover : MonoBehaviour {
    public float rotateSpeed = 0.01f;
    public GameObject mouseOverPrefab;
    public SpawnCharacter CharacterSpawner;

    private GameObject m_MouseOverGameObject;
    private Character m_NPCtoHighlight;

    // Use this for initialization
    void Start () {
        m_MouseOverGameObject = Instantiate(mouseOverPrefab) as GameObject;

    }
	
	// Update is called once per frame
	void Update () {
        // Retried each frame while it is still null.
        if (m_NPCtoHighlight == null)
            m_NPCtoHighlight = CharacterSpawner.getCharacter();

        //if this NPC is the player's conversation partner
        if ( ConversationSystem.GetConvoPartner() == m_NPCtoHighlight && ConversationSystem.IsHavingConvo())
        {
            EnableMouseOver(m_NPCtoHighlight.gameObject);
        }
        else
        {
            DisableMouseOver();
        }
    }

    void EnableMouseOver(GameObject target)
    {
        m_MouseOverGameObject.transform.position = target.transform.position;
        m_MouseOverGameObject.GetComponent<MeshRenderer>().enabled = true;
        // Turns by rotateSpeed degrees each frame it is shown.
        m_MouseOverGameObject.transform.Rotate(Vector3.up, rotateSpeed);

    }

    void DisableMouseOver()
    {
        m_MouseOverGameObject.GetComponent<MeshRenderer>().enabled = false;
    }
}
