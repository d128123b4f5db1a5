/*
 * Node whose check compares, ignoring case, the PlayerPrefs string stored under CriticalBiasName
 * with StateToMatch.
 */
using UnityEngine;

    public class CriticalBiasStatusNode : ConversationNode
    {
        public string CriticalBiasName;
        public string StateToMatch;

        public bool CheckStatus()
        {
            if (PlayerPrefs.GetString(CriticalBiasName).ToUpper() == StateToMatch.ToUpper())
            {
                return true;
            }
            return false;
        }
    }
