/*
 * Persists game progress in PlayerPrefs as numbered string entries per category: a prefix key plus
 * an index 0, 1, 2 and so on. Each entry holds an identity, optionally followed by ';' and a
 * value. SetSaveState overwrites the entry with the same identity, or appends one at the first
 * missing index. Every reader walks the indices from 0 and stops at the first missing key, so
 * entries must stay contiguous. The static accessors go through the instance stored in Start, so
 * Start must run before they are called.
 */
using UnityEngine;

public class StateManager : MonoBehaviour 
{
	/// <summary>
	/// Set by the first StateManager to start; later instances leave it unchanged.
	/// </summary>
	public static StateManager m_singleton = null;

	const string k_spokenToKey 					= "SPOKEN_TO_KEY";
	const string k_triggerEnterCountKey 		= "TRIGGER_ENTER_COUNT_KEY";
	const string k_triggerExitCountKey			= "TRIGGER_EXIT_COUNT_KEY";
	const string k_importantQuestObject			= "IMPORTANT_QUEST_OBJECT_KEY";

	void Start () 
	{
		if(m_singleton == null)
		{
			m_singleton = this;
		}

		// Applied to every instance, including ones that did not become the singleton.
		DontDestroyOnLoad(this.gameObject);
	}

	int GetNextAvailableIndex(string key)
	{
		int i = 0;
		bool exists = PlayerPrefs.HasKey(key + i.ToString());

		while(exists)
		{
			++i;
			exists = PlayerPrefs.HasKey(key + i.ToString());
		}

		return i;
	}

	string GetKeyStringByStateType(StateManagerSaveStates state)
	{
		string s = "";

		switch(state)
		{
			case StateManagerSaveStates.SpokenTo:
			{
				s = k_spokenToKey;
				break;
			}
			case StateManagerSaveStates.TriggerEnterCount:
			{
				s = k_triggerEnterCountKey;
				break;
			}
			case StateManagerSaveStates.TriggerExitCount:
			{
				s = k_triggerExitCountKey;
				break;
			}
			case StateManagerSaveStates.ImportantQuestObject:
			{
				s = k_importantQuestObject;
				break;
			}
		}

		return s;
	}

	/// <summary>
	/// Deletes prefix0, prefix1 and so on until the first missing index. This reaches the whole set
	/// because SetSaveState only ever appends at the first gap.
	/// </summary>
	static void ClearSpecificKeySet(string key)
	{
		int i = 0;
		bool exists = PlayerPrefs.HasKey(key + i.ToString());

		while(exists)
		{
			PlayerPrefs.DeleteKey(key + i.ToString());
			++i;
			exists = PlayerPrefs.HasKey(key + i.ToString());
		}
	}

	void SetSaveState(StateManagerSaveStates stateToSave, string information)
	{
		int i = 0;
		string key = GetKeyStringByStateType(stateToSave);

		string identity = "";
		// The > 0 check means a ';' at position 0 is not treated as a separator, so the whole
		// string becomes the identity.
		int identityIndex = information.IndexOf(";");
		if(identityIndex > 0)
		{
			identity = information.Substring(0, identityIndex);
		}
		else
		{
			identity = information;
		}

		// Example: with key0 = "door;2", saving "door;3" rewrites key0, while "gate;1" falls
		// through to key1.
		bool exists = PlayerPrefs.HasKey(key + i.ToString());
		while(exists)
		{
			string foundIdentity = PlayerPrefs.GetString(key+i.ToString());
			int foundIndex = foundIdentity.IndexOf(";");
			if(foundIndex > 0)
			{
				if(foundIdentity.Substring(0, foundIndex) == identity)
				{
					PlayerPrefs.SetString(key + i.ToString(), information);
					return;
				}
			}
			else
			{
				if(foundIdentity == identity)
				{
					PlayerPrefs.SetString(key + i.ToString(), information);
					return;
				}
			}

			++i;
			exists = PlayerPrefs.HasKey(key + i.ToString());
		}
		
		// No entry had a matching identity, so i is now the first missing index and the new entry
		// is appended there.
		PlayerPrefs.SetString(key + i.ToString(), information);
	}

	public static void ClearSaveStates()
	{
		ClearSpecificKeySet(k_spokenToKey);
		ClearSpecificKeySet(k_triggerEnterCountKey);
		ClearSpecificKeySet(k_triggerExitCountKey);
		ClearSpecificKeySet(k_importantQuestObject);
	}

	/// <summary>
	/// Returns the integer after ';' for the matching trigger, or -1 when no entry matches; entries
	/// without a ';' are skipped.
	/// </summary>
	public static int GetTriggerState(StateManagerSaveStates saveState, string triggerInformation)
	{
		int i = 0;
		string key = m_singleton.GetKeyStringByStateType(saveState);
		
		bool exists = PlayerPrefs.HasKey(key + i.ToString());
		while(exists)
		{
			string foundData = PlayerPrefs.GetString(key+i.ToString());
			int endIndex = foundData.IndexOf(";");
			if(endIndex > 0)
			{
				string foundTriggerInformation = foundData.Substring(0, endIndex);
				if(triggerInformation == foundTriggerInformation)
				{
					return int.Parse(foundData.Substring(endIndex + 1));
				}
			}

			++i;
			exists = PlayerPrefs.HasKey(key + i.ToString());			
		}
		return -1;
	}

	public static bool GetSpokenToState(string npcInformation)
	{
		int i = 0;
		string key = m_singleton.GetKeyStringByStateType(StateManagerSaveStates.SpokenTo);
		
		bool exists = PlayerPrefs.HasKey(key + i.ToString());
		while(exists)
		{
			string foundNPC = PlayerPrefs.GetString(key+i.ToString());
			// Compares the whole stored string, without splitting at ';'.
			if(npcInformation == foundNPC)
			{
				return true;
			}

			++i;
			exists = PlayerPrefs.HasKey(key + i.ToString());			
		}
		return false;
	}

	public static bool GetImportantQuestObjectState(string npcInformation)
	{
		int i = 0;
		string key = m_singleton.GetKeyStringByStateType(StateManagerSaveStates.ImportantQuestObject);
		
		bool exists = PlayerPrefs.HasKey(key + i.ToString());
		while(exists)
		{
			string foundNPC = PlayerPrefs.GetString(key+i.ToString());
			
			int endIndex = foundNPC.IndexOf(";");
			if(endIndex > 0)
			{
				string foundNPCInformation = foundNPC.Substring(0, endIndex);
				if(npcInformation == foundNPCInformation)
				{
					// A stored "0" means inactive; any other stored integer counts as active.
					if(int.Parse(foundNPC.Substring(endIndex + 1)) == 0)
						return false;
					else
						return true;
				}
			}

			++i;
			exists = PlayerPrefs.HasKey(key + i.ToString());			
		}
		// An object with no saved entry is reported as active.
		return true;
	}

	public static void SetSpokenToState(string npcInformation)
	{
		m_singleton.SetSaveState(StateManagerSaveStates.SpokenTo, npcInformation);
	}

	public static void SetTriggerState(StateManagerSaveStates saveState, string triggerInformation, int triggerUses)
	{
		string info = "";

		switch(saveState)
		{
			case StateManagerSaveStates.TriggerEnterCount:
			{
				info = triggerInformation + ";" + triggerUses.ToString();
				m_singleton.SetSaveState(saveState, info);
				
				break;
			}
			case StateManagerSaveStates.TriggerExitCount:
			{
				info = triggerInformation + ";" + triggerUses.ToString();
				m_singleton.SetSaveState(saveState, info);
				break;
			}
			// Only the enter and exit counts carry a use count; any other state is logged and
			// nothing is saved.
			default:
			{
				Debug.LogError("StateManager::SetTriggerState -- Invalid save state " + saveState.ToString());
				break;
			}
		}
	}

	public static void SetImportantQuestObjectState(string npcInformation, bool active)
	{
		string info = "";

		if(active == true)
		{
			info = npcInformation + ";1";
		}
		else
		{
			info = npcInformation + ";0";
		}

		m_singleton.SetSaveState(StateManagerSaveStates.ImportantQuestObject, info);
	}
}
