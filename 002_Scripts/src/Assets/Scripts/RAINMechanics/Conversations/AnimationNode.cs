/*
 * Plays a one-shot animation, named by a string, on the player or on the current conversation
 * partner, and does nothing while the conversation editor runs.
 */
using UnityEngine;

public class AnimationNode : ConversationNode
{
    public string animationToPlay { get; set; }
    public bool isPlayer { get; set; }

    public void DoAction()
    {
        if (ConversationEditor.EditorRunning)
        {
            return;
        }

        // Enum.Parse throws if the string matches no ActionAnimation member.
        ActionAnimation playAnimation = (ActionAnimation)System.Enum.Parse(typeof(ActionAnimation), animationToPlay);

        if (isPlayer)
        {
            Quest.playerCharacter.PlayImmediateCustomAnimationOnce(playAnimation);
        }
        else
        {
            ConversationSystem.GetConvoPartner().PlayImmediateCustomAnimationOnce(playAnimation);
        }
    }
}
