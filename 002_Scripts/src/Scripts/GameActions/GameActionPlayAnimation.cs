/*
 * Plays a custom animation on a Character (the player or one from a spawner) or on a world
 * object's Animator, and reports when it has finished. For a world object Execute plays it
 * straight away. For a character, Execute only picks the target; Update plays the animation once
 * the character's model has loaded. Update then marks the action finished when the animation
 * stops, when a timed loop runs out, or at once for an infinite loop. PlayAnimation and
 * IsPlayingAnimation both choose which enum field to read from m_animationSet, so the field filled
 * in must match that set.
 */
using UnityEngine;

/** GameAction to play a particular Character's animation or a world object's animation. */
public class GameActionPlayAnimation : GameAction
{
    /// <summary>
    /// Chooses both the animation layer and which of the next three animation fields is read; sets
    /// not listed in the switches fall back to m_animationToPlay.
    /// </summary>
    public AnimationSet m_animationSet;
    public ActionAnimation m_animationToPlay;
    public SitActionAnimation m_sitAnimationToPlay;
    public NickSitActionAnimation m_nickSitActionToPlay;
    /// <summary>
    /// Read only for world objects; an attached item's own animation uses m_itemPropActionToPlay
    /// instead.
    /// </summary>
    public PropActionAnimaton m_propActionToPlay;

    public bool isWorldObject;

    public bool isPlayer;
    public SpawnCharacter spawnerOfCharacterToAnimate;

    public GameObject objectToAnimate;

    /// <summary>
    /// With looping but not infinite, the loop is stopped after timeToLoopFor seconds.
    /// </summary>
    public bool looping = false;
    public bool infinite = false;
    public float timeToLoopFor = 0.0f;

    public bool m_displayItem = false;
    /// <summary>
    /// Any assigned item is attached to the bone named m_itemDisplayBoneName, with the given offset
    /// and rotation, when the animation starts.
    /// </summary>
    public GameObject m_itemToDisplay;
    public string m_itemDisplayBoneName;
    public Vector3 m_itemPositionOffset;
    public Vector3 m_itemRotation;

    public bool m_playItemAnimation = false;
    public PropActionAnimaton m_itemPropActionToPlay;

    /// <summary>
    /// Set by Execute for characters; Update skips the load wait and play steps while it is null,
    /// and Reset clears it.
    /// </summary>
    private Character characterToAnimate;
    private float m_loopStartTime;

    // Use this for initialization
    void Start () 
	{
        // A world object with no object to animate disables this component, so it never runs.
        if(isWorldObject && objectToAnimate == null)
        {
            Debug.LogError("GameActionPlayAnimation::Start - " + name + " is flagged as a world object, but has no object set");
            enabled = false;
            return;
        }
    }
	
	// Update is called once per frame
	void Update ()
    {
        //Character has been set in execute
        if (characterToAnimate != null)
        {
            //don't tell the character to do the item animation until the character model has been set and configured
            if(!characterToAnimate.mLoaded)
            {
                return;
            }

            // Plays only while hasExecuted is false, so the animation starts once per run rather
            // than every frame.
            if (!hasExecuted)
            {
                PlayAnimation();
                hasExecuted = true;
                base.Execute();
            }

            //infinite loop really doesn't 'finish', freeze, or have to be stopped - it just runs forever
            if (looping && infinite)
            {
                // An infinite loop counts as finished immediately, so anything waiting on this
                // action moves on while the loop keeps playing.
                hasFinished = true;
                return;
            }
        }
        
        // Nothing is tracked before the animation has been played or after it has finished.
        if(!hasExecuted || hasFinished)
        {
            return;
        }

        //a loop that is not infinite plays for its loop time
        if (looping && characterToAnimate != null && Time.time - m_loopStartTime >= timeToLoopFor)
        {
            // Example: with timeToLoopFor 5 and m_loopStartTime 10, the loop is stopped on the
            // first frame at or after time 15; the check below then finishes the action once
            // IsPlayingAnimation reports it stopped.
            characterToAnimate.StopCustomAnimation();
        }

        if (!IsPlayingAnimation())
        {
            // For world objects IsPlayingAnimation always returns false, so they finish on the
            // first Update after Execute.
            hasFinished = true;
        }        
	}

    public override void Execute()
    {
        hasFinished = false;

        if (!isWorldObject)
        {
            if (isPlayer)
            {
                characterToAnimate = Quest.playerCharacter;
            }
            else
            {
                characterToAnimate = spawnerOfCharacterToAnimate.getCharacter();
            }

            //the animation is played in Update once the character has finished loading
        }
        else
        {
            // World objects need no loading wait, so they play and are marked executed
            // immediately.
            PlayAnimation();
            hasExecuted = true;
            base.Execute();
        }
    }

    public override void Stop()
    {
        if (!isWorldObject)
        {
            // Only characters are told to stop; a world object's Animator is left as it is.
            characterToAnimate.StopCustomAnimation();
        }

        base.Stop();
    }

    public override void Reset()
    {
        characterToAnimate = null;
        base.Reset();
    }

    private void PlayAnimation()
    {
        // -1 is only the start value; on the character path the switch always replaces it, since
        // its default case covers every set.
        float animationBlendTreeWeight = -1;

        if (!isWorldObject)
        {
            AnimationManager.SetAnimationLayer(characterToAnimate, m_animationSet);

            switch (m_animationSet)
            {
                case AnimationSet.Default:
                default:
                    animationBlendTreeWeight = AnimationManager.GetAnimationBlendTreeWeight(m_animationToPlay);
                    break;

                case AnimationSet.Sit:
                    animationBlendTreeWeight = AnimationManager.GetAnimationBlendTreeWeight(m_sitAnimationToPlay);
                    break;

                case AnimationSet.NickSit:
                    animationBlendTreeWeight = AnimationManager.GetAnimationBlendTreeWeight(m_nickSitActionToPlay);
                    break;
            }

            if (m_itemToDisplay)
            {
                // SetAnimationItem returns the attached item instance, and that instance is what
                // receives the prop animation.
                GameObject itemToDisplay = characterToAnimate.SetAnimationItem(m_itemToDisplay, m_itemDisplayBoneName, m_itemPositionOffset, m_itemRotation);
                if (m_playItemAnimation)
                {
                    characterToAnimate.PlayAnimationItemAnimation(itemToDisplay, m_itemPropActionToPlay);
                }
            }

            //play the animation
            if (!looping)
            {
                characterToAnimate.PlayCustomAnimationOnce(animationBlendTreeWeight);
            }
            else
            {
                characterToAnimate.PlayCustomAnimationLoop(animationBlendTreeWeight);
                // Recorded only for loops, since only loops are timed in Update.
                m_loopStartTime = Time.time;
            }
        }
        //else its a normal object that needs to animate.
        else
        {
            animationBlendTreeWeight = AnimationManager.GetAnimationBlendTreeWeight(m_propActionToPlay);
            Animator animator = objectToAnimate.GetComponent<Animator>();

            // An object without an Animator gets no animation and no error.
            if (animator != null)
            {
                // Sets the CustomAnimation weight parameter first, then turns the Custom state
                // parameter on.
                AnimationManager.SetParameterWeight(animator, AnimationWeightParameters.CustomAnimation, animationBlendTreeWeight);
                AnimationManager.ToggleAnimationParameter(animator, CharacterStateAnimation.Custom, true);
            }
        }
    }

    private bool IsPlayingAnimation()
    {
        bool isPlayingAnimation = false;

        if (!isWorldObject)
        {
            switch(m_animationSet)
            {
                case AnimationSet.Default:
                default:
                    isPlayingAnimation = characterToAnimate.IsPlayingCustomAnimation(m_animationToPlay);
                    break;

                case AnimationSet.Sit:
                    isPlayingAnimation = characterToAnimate.IsPlayingCustomAnimation(m_sitAnimationToPlay);
                    break;

                case AnimationSet.NickSit:
                    isPlayingAnimation = characterToAnimate.IsPlayingCustomAnimation(m_nickSitActionToPlay);
                    break;
            }            
        }
        else
        {
            // World objects are never tracked, so they count as not playing.
            isPlayingAnimation = false;
        }

        return isPlayingAnimation;
    }
}
