/*
 * Keeps a singleton that parents spawned characters under a "Characters" object, so they can be
 * found by name, destroyed together and checked for loading. Start must run before SpawnCharacter
 * or GetCharacter, since both go through m_Singleton and its holder object.
 */
using UnityEngine;

public class CharacterManager : MonoBehaviour
{
    public static CharacterManager m_Singleton;

    private GameObject m_characterHolder;
    public static bool mLoaded = false;

    // Use this for initialization
    void Start ()
    {
        // The first instance to start becomes the singleton. Later instances still create their
        // own holder object.
        if (!m_Singleton)
        {
            m_Singleton = this;
        }
        m_characterHolder = new GameObject("Characters");
        m_characterHolder.transform.parent = transform;
        mLoaded = true;
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}

    public static GameObject SpawnCharacter(GameObject characterPrefab, Vector3 position, Quaternion rotation)
    {
        GameObject newCharacter = GameObject.Instantiate(characterPrefab, position, rotation);
        Character character = newCharacter.GetComponent<Character>();
        // Passes the instance's own layer to GameManager.SetLayerRecursively.
        GameManager.SetLayerRecursively(newCharacter, newCharacter.layer);

        string characterName = character.mGivenName.ToLower();
        if (character.mFamilyName != "")
        {
            characterName += "_" + character.mFamilyName.ToLower();
        }
        // The object is named with the given name exactly as typed, and GetCharacter must be
        // called with that name.
        newCharacter.name = character.mGivenName;
        newCharacter.transform.parent = m_Singleton.m_characterHolder.transform;

        return newCharacter;
    }

    public static Character GetCharacter(string name)
    {
        // Transform.Find with a plain name searches direct children of the holder, and the method
        // returns null when none matches.
        Transform character = m_Singleton.m_characterHolder.transform.Find(name);
        return character != null ? character.GetComponent<Character>() : null;
    }

    public void DestroyCharacters()
    {
        for (int i = 0; i < m_characterHolder.transform.childCount; i++)
        {
            // Destroy takes effect at the end of the frame, so childCount does not shrink while
            // this loop runs.
            Destroy(m_characterHolder.transform.GetChild(i).gameObject);
        }
    }

    public bool CheckCharactersLoaded()
    {
        // Returns true when no characters exist. Otherwise it returns false if any character has
        // not yet set mLoaded in its Update.
        Character[] characterArray = m_characterHolder.GetComponentsInChildren<Character>();
        foreach (Character character in characterArray)
        {
            if (!character.mLoaded)
            {
                return false;
            }
        }
        return true;
    }

    public void PrintCharacterLoadErrors()
    {
        Character[] characterArray = m_characterHolder.GetComponentsInChildren<Character>();
        foreach (Character character in characterArray)
        {
            if (!character.mLoaded)
            {
                Debug.LogError("Failed to properly load character " + character.mDisplayName);
            }
        }
    }
}
