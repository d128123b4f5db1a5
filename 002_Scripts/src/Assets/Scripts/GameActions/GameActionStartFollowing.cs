/*
 * Makes one character follow another by setting followingCharacter on the character that moves.
 * Each side comes from Quest.playerCharacter when its player flag is set, or else from a character
 * spawner. If either side cannot be resolved, a log entry says why, and Execute returns without
 * marking the action executed or finished.
 */
using UnityEngine;

public class GameActionStartFollowing : GameAction
{
    public float m_defaultSpeed;
    public bool m_isPlayerFollowing;
    public bool m_isPlayerFollowed;

    public SpawnCharacter m_characterToMoveGameObject;
    public SpawnCharacter m_characterToFollowGameObject;

    private Character m_characterToMove;
    private Character m_characterToFollow;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    override public void Execute()
    {
        if (m_isPlayerFollowing == true)
        {
            m_characterToMove = Quest.playerCharacter;
        }
        else
        {
            // A spawner that is not set and a spawner that has not produced a character yet both
            // give null here; the checks below tell these cases apart in the log.
            m_characterToMove = m_characterToMoveGameObject != null ? m_characterToMoveGameObject.getCharacter() : null;
        }

        if (m_characterToMove == null)
        {
            if (m_isPlayerFollowing == true)
            {
                Debug.LogError("GameActionStartFollowing -- Unable to retrieve player character from Quest System.");
            }
            else if (m_characterToMoveGameObject == null)
            {
                Debug.LogError("GameActionStartFollowing -- No character has been set to perform this action.  Please specific a character spawner.");
            }
            else
            {
                Debug.LogError("GameActionStartFollowing -- Unable to get character from character spawner " + m_characterToMoveGameObject.name + ".  Has this character spawned yet?");
            }

            // Returning early leaves hasExecuted and hasFinished unchanged, and base.Execute is
            // not called.
            return;
        }

        if (m_isPlayerFollowed == true)
        {
            m_characterToFollow = Quest.playerCharacter;
        }
        else
        {
            // The followed character is resolved the same way as the moving one, using its own
            // player flag.
            m_characterToFollow = m_characterToFollowGameObject != null ? m_characterToFollowGameObject.getCharacter() : null;
        }

        if (m_characterToFollow == null)
        {
            if (m_isPlayerFollowed == true)
            {
                Debug.LogError("GameActionStartFollowing -- Unable to retrieve player character from Quest System.");
            }
            else if (m_characterToFollowGameObject == null)
            {
                Debug.LogError("GameActionStartFollowing -- No character has been set to be followed.  Please specific a character spawner.");
            }
            else
            {
                Debug.LogError("GameActionStartFollowing -- Unable to get character from character spawner " + m_characterToFollowGameObject.name + ".  Has this character spawned yet?");
            }

            return;
        }

        // Only the moving character is changed; the followed character is not modified.
        m_characterToMove.followingCharacter = m_characterToFollow;

        hasExecuted = true;
        hasFinished = true;
        base.Execute();
    }
}
