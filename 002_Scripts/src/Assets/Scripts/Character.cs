/*
 * Drives a non-player character's animation state machine, its following, its turning and its
 * quest indicator every frame. Public calls such as PlayCustomAnimationOnce, SetCharacterState or
 * LookAtObject mostly just set fields, and Update and LateUpdate act on them. On the frame after a
 * state change, Update applies that state's animator parameter and skips the rest of the frame.
 * Otherwise it runs one case per state. A non-immediate custom animation requested while another
 * is playing is queued, the current one is ended to Idle, and the Idle case starts the queued one
 * once the animator transition finishes. LateUpdate runs after animation and turns the character
 * by slerping its rotation while holding off the NavMeshAgent's position updates.
 */
using System;
using UnityEngine;
using UnityEngine.AI;

public class Character : GameSystem
{
    public string mGivenName;
    public string mFamilyName;
    public string mDisplayName;
    public bool mSpokenToo = false;
    public bool isInteractable = true;
    /// <summary>
    /// Must be true, together with an indicator object given to SetImportantQuestObject, before
    /// Update positions the indicator and before the Display methods act on it.
    /// </summary>
    public bool questObjectiveFlagged = false;
    /// <summary>
    /// Set by Update on the first frame that an Animator is present.
    /// CharacterManager.CheckCharactersLoaded treats the character as unloaded until then, and that
    /// includes the whole time its Update returns early while the conversation editor runs.
    /// </summary>
    public bool mLoaded = false;
    /// <summary>
    /// When true, DisplayQuestObjectiveIndicator does not write the indicator state to
    /// StateManager.
    /// </summary>
    public bool isGeneric = false;

    /// <summary>
    /// Tells the system that the character should not try to turn towards the player when the
    /// player initializes a converstion.
    /// </summary>
    public bool m_doesNotMoveWhenTalkedTo = false;

    /// <summary>
    /// Set this variable to true to prevent the character from turning towards the player when the
    /// player initiates a converstion. This is useful when the player triggers a converstion randomly.
    /// </summary>
    public bool m_disableConversationAnimations = false;
    public Sprite m_characterPortrait;

    /// <summary>
    /// Blend weight looped by PlayDefaultAnimation and ChangeCharacterStateBack. The value -1 means
    /// SetDefaultAnimation has not been called, and both methods then do nothing.
    /// </summary>
    private float m_defaultAnimationWeight = -1.0f;
    /// <summary>
    /// Weight of a custom animation queued while another was playing, or -1 when nothing is queued.
    /// It is read and reset by the Idle case of Update.
    /// </summary>
    private float m_nextActionToPlayWeight = -1.0f;
    private bool m_idleActionsEnabled = true;
    /// <summary>
    /// Returned by QuestIndicatorIsEnabled and changed only by DisplayQuestObjectiveIndicator.
    /// </summary>
    private bool m_questIndicatorEnabled = true;
    
    //Stored variables
    private Quaternion m_defaultOrientation;
    private Vector3 m_defaultPosition;
    /// <summary>
    /// Animator layer whose state Update inspects. It is also cast to AnimationSet to decide
    /// whether idle actions run and which talking animation plays.
    /// </summary>
    private int m_animationLayerIndex;
    /// <summary>
    /// Seconds left before the next idle action. It counts down only while the character is Idle on
    /// the Default set with idle actions enabled.
    /// </summary>
    private float m_activeAnimationTimer = 0;
    /// <summary>
    /// Time.time and clip length are recorded on the first non-transition frame of a custom
    /// animation, and together they decide when it ends or restarts its loop. A clip length of 0
    /// disables that check.
    /// </summary>
    private float m_activeAnimationStartTime = 0;
    private float m_activeAnimationClipLength = 0;
    /// <summary>
    /// True once the current custom animation's timing has been recorded. It is cleared when the
    /// Custom state ends.
    /// </summary>
    private bool m_customAnimationPlaying = false;
    /// <summary>
    /// Loop flag for the current custom animation. The public Play methods set it before calling
    /// PlayCustomAnimation.
    /// </summary>
    private bool m_activeAnimationLoop = false;
    /// <summary>
    /// Loop flag carried over for the queued animation.
    /// </summary>
    private bool m_loopNextAction = false;
    /// <summary>
    /// Set while the animator is transitioning into Idle with an animation queued. The queued
    /// animation then starts on the first frame after the transition ends.
    /// </summary>
    private bool m_transitionToIdle = false;
    /// <summary>
    /// Set by SetCharacterState. It makes the next Update apply the new state's animation and
    /// return before the per-state logic runs.
    /// </summary>
    private bool m_stateChanged = false;
    /// <summary>
    /// Idle action phases: m_idleActionSet becomes true once a random idle action is chosen, and
    /// m_idleActionPlayed once a later non-transition frame has been seen. The next animator
    /// transition after that ends the idle action.
    /// </summary>
    private bool m_idleActionPlayed = false;
    private bool m_idleActionSet = false;

    //Attachments
    private GameObject m_animationItem;
    /// <summary>
    /// Bone the current animation item is parented to.
    /// </summary>
    private Transform m_animationItemTransform;
    /// <summary>
    /// Character this one follows. While it is set and a NavMeshAgent exists, Update keeps the
    /// character between the follow distances.
    /// </summary>
    public Character followingCharacter;

    #region Conversation States
    /// <summary>
    /// Specifies whether the character is in active conversation with another character
    /// </summary>
    public bool m_inConversation = false;
    #endregion Conversation States
    
    /// <summary>
    /// Target that LateUpdate rotates toward. Any value other than Inactive also stops the
    /// NavMeshAgent from moving the transform.
    /// </summary>
    public enum TurningState { Inactive, TowardPlayer, TowardObject, defaultOrientation }

    private Animator m_animator;
    private NavMeshAgent m_navMeshAgent;
    private CharacterState m_CharacterState;
    /// <summary>
    /// State before the latest effective SetCharacterState call. ChangeCharacterStateBack restores
    /// it.
    /// </summary>
    private CharacterState m_storedCharacterState;
    private TurningState m_TurningState = TurningState.Inactive;
    /// <summary>
    /// Target used by the TowardObject turning state.
    /// </summary>
    private GameObject m_turnTargetGameObject;
    /// <summary>
    /// Quest indicator object. Update places it above the character.
    /// </summary>
    private GameObject m_importantQuestObjectGameObject = null;

    /// <summary>
    /// Idle actions fire after a random delay in the range 5 to 20 seconds. For example, NextDouble
    /// 0.4 gives 0.4 * 15 + 5 = 11 seconds.
    /// </summary>
    private const float MIN_IDLE_ACTION_DELAY = 5.0f;
    private const float MAX_IDLE_ACTION_DELAY = 20.0f;
    /// <summary>
    /// Follow band: beyond 3 units the character walks after its target, under 2 it stops, and
    /// between the two nothing changes, so the character does not flip between states every frame.
    /// </summary>
    private const float MIN_FOLLOW_DISTANCE = 2.0f;
    private const float MAX_FOLLOW_DISTANCE = 3.0f;
    /// <summary>
    /// Remaining angle, in degrees, at which a turn counts as finished.
    /// </summary>
    private const float TURNING_THRESHOLD = 1.0f;

    //Called by Unity when the object is begins outside of edit mode
    public void Awake()
    {
        // Cached here. Update, LateUpdate and the animation methods rely on these components being
        // set.
        m_animator = gameObject.GetComponent<Animator>();
        m_navMeshAgent = GetComponent<NavMeshAgent>();
    }

    // Use this for initialization
    public virtual void Start()
    {
        // Records the starting state and rotation. ReturnToDefaultOrientation turns the character
        // back to this rotation.
        m_storedCharacterState = m_CharacterState;
        m_defaultOrientation = gameObject.transform.rotation;
        if (GameManager.s_random != null)
        {
            m_activeAnimationTimer = (float)(GameManager.s_random.NextDouble() * (MAX_IDLE_ACTION_DELAY - MIN_IDLE_ACTION_DELAY)) + MIN_IDLE_ACTION_DELAY;
        }
    }

    // Update is called once per frame
    public void Update()
    {
        // While the conversation editor runs, the character's state is frozen and nothing below
        // runs.
        if (ConversationEditor.EditorRunning == true)
        {
            return;
        }

        if (m_animator != null && mLoaded == false)
        {
            mLoaded = true;
        }

        if (m_navMeshAgent != null && followingCharacter != null)
        {
            // Runs only with both an agent and a target. Between 2 and 3 units neither branch
            // fires.
            float distanceBetweenCharacters = Vector3.Distance(transform.position, followingCharacter.transform.position);
            if (distanceBetweenCharacters > MAX_FOLLOW_DISTANCE)
            {
                // Re-targets on every frame the gap exceeds 3 units, so the destination tracks a
                // moving target.
                m_navMeshAgent.SetDestination(followingCharacter.transform.position);
                m_navMeshAgent.isStopped = false;
                SetCharacterState(CharacterState.Walking);
            }
            else if (distanceBetweenCharacters < MIN_FOLLOW_DISTANCE)
            {
                StopNavigation();
                // A custom animation keeps playing while the character is close to its target; any
                // other state drops to Idle.
                if (m_CharacterState != CharacterState.Custom)
                {
                    SetCharacterState(CharacterState.Idle);
                }
                LookAtObject(followingCharacter.gameObject);
            }
        }

        //Animation Layer Timer
        AnimatorStateInfo animatorStateInfo = m_animator.GetCurrentAnimatorStateInfo(m_animationLayerIndex);
        // The layer's state info and transition flag are read once per frame and shared by the
        // cases below. The Custom case takes its clip length from this state info.
        bool transitioningBetweenStates = m_animator.IsInTransition(m_animationLayerIndex);
        // The frame after a state change only applies the entry animation. It skips the state
        // cases and the quest indicator update.
        if(m_stateChanged)
        {
            m_stateChanged = false;
            PlayCharacterStateAnimation(m_CharacterState);
            return;
        }
        switch (m_CharacterState)
        {
            case CharacterState.Idle:
                //Last frame was a custom action, loop if necessary
                if (transitioningBetweenStates && m_nextActionToPlayWeight != -1)
                {
                    // The animator is still leaving the ended custom animation while a queued one
                    // waits. Flag it so the queued animation starts once the transition is over.
                    m_transitionToIdle = true;
                }
                else if (m_transitionToIdle)
                {
                    // First frame after that transition. The state is set to Custom first, so
                    // PlayCustomAnimation sets the parameters instead of queuing the animation
                    // again.
                    m_transitionToIdle = false;
                    SetCharacterState(CharacterState.Custom);
                    if (m_loopNextAction)
                    {
                        PlayImmediateCustomAnimationLoop(m_nextActionToPlayWeight);
                    }
                    else
                    {
                        PlayImmediateCustomAnimationOnce(m_nextActionToPlayWeight);
                    }
                    // Clears the queue so the animation is not started a second time.
                    m_loopNextAction = false;
                    m_nextActionToPlayWeight = -1;
                }

                // Idle actions run only when the active layer, read as an AnimationSet, is
                // Default.
                AnimationSet animationSet = (AnimationSet)m_animationLayerIndex;
                //Handle Idle and Idle Action animation timers
                if (m_idleActionsEnabled && animationSet == AnimationSet.Default)
                {
                    //Idle animation timer
                    m_activeAnimationTimer -= Time.deltaTime;
                    // The timer ran out: start an idle action and draw a fresh delay in the range
                    // 5 to 20 seconds.
                    if (m_activeAnimationTimer <= 0)
                    {
                        SetCharacterState(CharacterState.IdleAction);
                        m_activeAnimationTimer = (float)(GameManager.s_random.NextDouble() * (MAX_IDLE_ACTION_DELAY - MIN_IDLE_ACTION_DELAY)) + MIN_IDLE_ACTION_DELAY;
                    }
                }
                break;
            case CharacterState.IdleAction:
                //Stop playing the animation on the next loop
                if (!transitioningBetweenStates)
                {
                    // On the first non-transition frame, a random idle action is chosen and
                    // started. Later non-transition frames mark it as played, and the next
                    // transition (the animator leaving it) returns the character to Idle.
                    if (!m_idleActionSet)
                    {
                        AnimationManager.ToggleAnimationParameter(m_animator, CharacterStateAnimation.IdleAction, true);
                        IdleActionAnimation idleAnimation = AnimationManager.GetRandomIdleActionAnimation();
                        PlayIdleAnimation(idleAnimation);
                        m_idleActionSet = true;
                    }
                    else
                    {
                        m_idleActionPlayed = true;
                    }
                }
                else if (m_idleActionPlayed)
                {
                    // The animator has begun leaving the idle action: clear the flag and the
                    // parameter, then go back to Idle.
                    m_idleActionPlayed = false;
                    AnimationManager.ToggleAnimationParameter(m_animator, CharacterStateAnimation.IdleAction, false);
                    SetCharacterState(CharacterState.Idle);
                }
                break;
            case CharacterState.Walking:
                // Keeps the walk animation speed matched to the agent speed on every walking
                // frame.
                SetWalkAnimationSpeed();
                if (m_navMeshAgent && m_navMeshAgent.enabled)
                {
                    Vector3 distanceToDestination = m_navMeshAgent.destination - transform.position;
                    // Arrival means within 0.2 units. The character stays Walking until layer 0
                    // reports the Walk state, and until then the early return also skips the quest
                    // indicator update.
                    if (distanceToDestination.magnitude < 0.2)
                    {
                        if(!AnimationManager.IsCurrentAnimationState(m_animator, "Walk", 0))
                        {
                            return;
                        }

                        //Character has finished navigating to his location, return him to an idle state
                        SetCharacterState(CharacterState.Idle);
                        StopNavigation();
                    }
                }
                break;
            case CharacterState.Custom:
                //Stop playing the animation on the next loop
                if (!transitioningBetweenStates)
                {
                    //Set the start time if we've just begun playing a custom animation
                    if (!m_customAnimationPlaying)
                    {
                        // First frame after the transition into the custom animation: record the
                        // start time and clip length from this frame's state info.
                        m_customAnimationPlaying = true;
                        m_activeAnimationStartTime = Time.time;
                        m_activeAnimationClipLength = animatorStateInfo.length;
                    }

                    //Check to see if we should be displaying our attachment
                    if (m_animationItem != null)
                    {
                        // The animation drives the ItemVisibility parameter. A weight above 0
                        // shows the attached item, and 0 or less hides it.
                        float itemVisibilityWeight = AnimationManager.GetParameterWeight(m_animator, "ItemVisibility");

                        // If any child has a SkinnedMeshRenderer, only that renderer is toggled.
                        // Otherwise the whole item object is activated or deactivated.
                        SkinnedMeshRenderer meshRenderer = m_animationItem.GetComponentInChildren<SkinnedMeshRenderer>();
                        if (meshRenderer != null)
                        {
                            //The item has a child with a mesh renderer, just change its enabled state
                            if (itemVisibilityWeight > 0)
                            {
                                if(meshRenderer.enabled == false)
                                {
                                    meshRenderer.enabled = true;
                                }
                            }
                            else
                            {
                                if (meshRenderer.enabled)
                                {
                                    meshRenderer.enabled = false;
                                }
                            }
                        }
                        else
                        {
                            //Assume the item has no children and change its enabled state
                            if (itemVisibilityWeight > 0)
                            {
                                if(m_animationItem.gameObject.activeInHierarchy == false)
                                {
                                    m_animationItem.gameObject.SetActive(true);
                                }
                            }
                            else
                            {
                                if (m_animationItem.gameObject.activeInHierarchy)
                                {
                                    m_animationItem.gameObject.SetActive(false);
                                }
                            }
                        }
                    }

                    // Ends or restarts after the recorded clip length. For example, a 2.5 s clip
                    // started at Time.time 10 ends on the first frame after 12.5.
                    if (m_activeAnimationClipLength > 0 && (Time.time - m_activeAnimationStartTime) > m_activeAnimationClipLength)
                    {
                        if (m_activeAnimationLoop == false)
                        {
                            // StopCustomAnimation sets the state to Idle, and through
                            // EndCurrentStateAnimation this clears the Custom parameter and
                            // destroys any attached item. The timing fields are then reset for the
                            // next custom animation.
                            StopCustomAnimation();
                            
                            m_customAnimationPlaying = false;
                            m_activeAnimationStartTime = 0;
                            m_activeAnimationClipLength = 0;
                        }
                        else if((Time.time - m_activeAnimationStartTime) >= m_activeAnimationClipLength)
                        {
                            // When looping, the timing window restarts so the next pass is
                            // measured from now.
                            m_activeAnimationStartTime = Time.time;
                        }
                    }
                }
                break;
        }

        //Move the quest objective symbol to the correct position
        if (questObjectiveFlagged && m_importantQuestObjectGameObject != null)
        {
            // The indicator sits 2.6 units above the character's origin. Each frame it looks at a
            // point along the camera's forward axis, using the camera's up vector, and then a 180
            // degree yaw turns its front toward the viewer.
            m_importantQuestObjectGameObject.transform.position = new Vector3(transform.position.x, transform.position.y + 2.6f, transform.position.z);
            m_importantQuestObjectGameObject.transform.LookAt(m_importantQuestObjectGameObject.transform.position + Camera.main.transform.rotation * Vector3.forward, Camera.main.transform.rotation * Vector3.up);
            m_importantQuestObjectGameObject.transform.Rotate(0.0f, 180.0f, 0.0f);
        }
    }

    public void LateUpdate()
    {
        Quaternion lookQuat = Quaternion.identity;
        // Turning needs the NavMeshAgent. Without one, any requested turn is cancelled.
        if (m_TurningState != TurningState.Inactive && !m_navMeshAgent)
        {
            m_TurningState = TurningState.Inactive;
            return;
        }
        switch (m_TurningState)
        {
            case TurningState.TowardPlayer:
            case TurningState.TowardObject:
                Vector3 targetDirection;
                if (m_TurningState == TurningState.TowardPlayer)
                {
                    targetDirection = Quest.playerCharacter.gameObject.transform.position - transform.position;
                }
                else //turning towards something else
                {
                    targetDirection = m_turnTargetGameObject.transform.position - transform.position;
                }
                // Turns about the vertical axis only: the height difference is dropped so the
                // character does not tilt.
                targetDirection.y = 0.0f;
                lookQuat = Quaternion.LookRotation(targetDirection);
                // Each frame covers a fraction deltaTime * 4 of the remaining rotation, about
                // 0.067 at 60 frames per second, so the turn eases out as it nears the target.
                transform.rotation = Quaternion.Slerp(transform.rotation, lookQuat, Time.deltaTime * 4.0f);
                
                // Agent position updates are held off while turning so the agent does not move the
                // transform. The Inactive case turns them back on.
                m_navMeshAgent.updatePosition = false;
                m_navMeshAgent.updateRotation = true;
                if (Vector3.Angle(gameObject.transform.forward, targetDirection) <= TURNING_THRESHOLD)
                {
                    m_TurningState = TurningState.Inactive;
                }
                break;
            case TurningState.defaultOrientation:
                // Turns back only when the agent has no path and the Custom parameter is off.
                // Otherwise the state stays unchanged and the turn waits.
                if (!(m_navMeshAgent.hasPath || IsPlayingCustomAnimation()))
                {
                    lookQuat = m_defaultOrientation;
                    transform.rotation = Quaternion.Slerp(transform.rotation, lookQuat, Time.deltaTime * 4.0f);
                    m_navMeshAgent.updatePosition = false;
                    m_navMeshAgent.updateRotation = true;

                    // Forward direction of the stored default rotation, compared against the
                    // current forward to detect that the turn is finished.
                    Vector3 targetLookVector = m_defaultOrientation * Vector3.forward;
                    if (Vector3.Angle(Vector3.Normalize(gameObject.transform.forward), targetLookVector) <= TURNING_THRESHOLD)
                    {
                        m_TurningState = TurningState.Inactive;
                    }
                }
                break;
            case TurningState.Inactive:
            default:
                if (m_navMeshAgent != null)
                {
                    // Gives position control back to the agent once no turn is active.
                    m_navMeshAgent.updatePosition = true;
                }
                break;
        }
    }

    public int AnimationLayerIndex
    {
        // The index is also read as an AnimationSet, so it must match that enum's values.
        get { return m_animationLayerIndex; }
        set { m_animationLayerIndex = value; }
    }

    #region -- UPDATED ANIMATION CODE --
    private void PlayIdleAnimation(IdleActionAnimation animationType)
    {
        // Idle animations play only in the IdleAction state. In that state this sets the
        // IdleAction parameter and the blend-tree weight of the chosen animation.
        if (m_CharacterState != CharacterState.IdleAction)
        {
            Debug.LogWarning("Attempting to play idle animation " + animationType.ToString() + " while in state " + m_CharacterState.ToString());
            return;
        }
        AnimationManager.ToggleAnimationParameter(m_animator, CharacterStateAnimation.IdleAction, true);
        float idleActionWeightValue = AnimationManager.GetAnimationBlendTreeWeight(animationType);
        AnimationManager.SetParameterWeight(m_animator, AnimationWeightParameters.IdleAction, idleActionWeightValue);
    }

    /// <summary>
    /// Do not use generic Custom Animation methods.
    /// Instead use - 
    /// PlayCustomAnimationOnce
    /// PlayCustomAnimationLoop
    /// or
    /// PlayImmediateCustomAnimationOnce
    /// PlayImmediateCustomAnimationLoop
    /// </summary>
    private void PlayCustomAnimation(float animationWeight, bool playImmediately)
    {
        //If the character is not playing a custom animation, set it so
        if (m_CharacterState != CharacterState.Custom)
        {
            // Entering Custom from another state: SetCharacterState flags the change, and
            // execution falls through to set the parameters below.
            SetCharacterState(CharacterState.Custom);
        }
        //Otherwise, store the desired animation and end the current loop
        else if(!playImmediately)
        {
            // Already in Custom and not immediate: queue the weight and loop flag, then end the
            // current animation. The Idle case of Update starts the queued animation after the
            // animator's transition.
            m_loopNextAction = m_activeAnimationLoop;
            m_nextActionToPlayWeight = animationWeight;
            StopCustomAnimation();

            return;
        }
        //Toggle custom animation and set the correct parameter weight
        AnimationManager.ToggleAnimationParameter(m_animator, CharacterStateAnimation.Custom, true);
        AnimationManager.SetParameterWeight(m_animator, AnimationWeightParameters.CustomAnimation, animationWeight);
    }

    public bool IsPlayingCustomAnimation()
    {
        // Reads only the Custom bool parameter, regardless of which weight is set.
        return AnimationManager.GetAnimationParameter(m_animator, CharacterStateAnimation.Custom);
    }

    public bool IsPlayingIdleActionAnimation()
    {
        return AnimationManager.GetAnimationParameter(m_animator, CharacterStateAnimation.IdleAction);
    }

    public bool IsPlayingWalkingAnimation()
    {
        return AnimationManager.GetAnimationParameter(m_animator, CharacterStateAnimation.Walking);
    }

    private bool IsPlayingAnimation(CharacterStateAnimation characterStateAnimation, float animationWeight)
    {
        // Returns true only if the state's bool parameter is on and the CustomAnimation weight
        // exactly equals the given weight, so weights must come from the same
        // GetAnimationBlendTreeWeight lookup.
        string animationParameter = AnimationManager.GetAnimationParameterByType(characterStateAnimation);
        if(m_animator.GetBool(animationParameter) == false)
        {
            return false;
        }
        float currentAnimationWeight = AnimationManager.GetParameterWeight(m_animator, AnimationWeightParameters.CustomAnimation);
        return animationWeight == currentAnimationWeight;
    }

    private void SetWalkAnimationSpeed()
    {
        float speedMultiplier = 1;
        if (m_navMeshAgent != null)
        {
            speedMultiplier = m_navMeshAgent.speed;
        }
        // Linear in agent speed: a speed of 1.5 gives 0.375 * 1.5 + 0.4375 = 1.0, and without an
        // agent the multiplier of 1 gives 0.8125. EndCurrentStateAnimation resets the animator
        // speed to 1 when walking ends.
        float walkAnimationSpeed = 0.375f * speedMultiplier + 0.4375f;
        m_animator.speed = walkAnimationSpeed;
    }

    public GameObject SetAnimationItem(GameObject item, string boneName, Vector3 positionOffset, Vector3 rotationOffset)
    {
        // Only one item exists at a time. The previous item is destroyed even if the bone lookup
        // below then fails.
        if (m_animationItem != null)
        {
            Destroy(m_animationItem.gameObject);
            m_animationItemTransform = null;
        }

        m_animationItemTransform = AnimationManager.SearchHierarchyForBone(this.transform, boneName);
        if (m_animationItemTransform != null)
        {
            m_animationItem = Instantiate(item);
            
            //Turn off the mesh renderer at the start, it will be enabled in animation
            SkinnedMeshRenderer meshRenderer = m_animationItem.GetComponentInChildren<SkinnedMeshRenderer>();
            // The renderer starts hidden. The Custom case of Update shows it once the
            // ItemVisibility weight exceeds 0.
            if(meshRenderer != null)
            {
                meshRenderer.enabled = false;
            }

            // Offsets are local to the bone, and scale is reset to 1 under the new parent.
            m_animationItem.transform.parent = m_animationItemTransform;
            m_animationItem.transform.localPosition = positionOffset;
            m_animationItem.transform.localRotation = Quaternion.Euler(rotationOffset.x, rotationOffset.y, rotationOffset.z);
            m_animationItem.transform.localScale = new Vector3(1, 1, 1);

            return m_animationItem;
        }
        else
        {
            // An unknown bone logs an error and returns null without creating an item.
            Debug.LogError("Unable to locate bone " + boneName + " on character " + mDisplayName);
        }
        return null;
    }

    public void PlayAnimationItemAnimation(GameObject animationItem, PropActionAnimaton animation)
    {
        // Drives the item's own Animator with the same Custom parameter and weight used on
        // characters. Items without an Animator are ignored.
        Animator animator = animationItem.GetComponent<Animator>();
        if (animator != null)
        {
            //Only PropActionAnimations should be played on items
            float animationBlendTreeWeight = AnimationManager.GetAnimationBlendTreeWeight(animation);
            AnimationManager.ToggleAnimationParameter(animator, CharacterStateAnimation.Custom, true);
            AnimationManager.SetParameterWeight(animator, AnimationWeightParameters.CustomAnimation, animationBlendTreeWeight);
        }
    }

    /// <summary>
    /// Plays an animation on the character depending on their current state.
    /// If the animation state is Custom, we want to play a TALK custom animation.
    /// </summary>
    public void PlayTalkingAnimation()
    {
        AnimationSet animationSet = (AnimationSet)m_animationLayerIndex;
        float talkingAnimationWeight = -1;
        // The animation set comes from the layer index. Unknown sets fall back to the standing
        // talk animation.
        switch (animationSet)
        {
            case AnimationSet.Default:
            default:
                talkingAnimationWeight = AnimationManager.GetAnimationBlendTreeWeight(ActionAnimation.StandTalk);
                break;
            case AnimationSet.Sit:
                talkingAnimationWeight = AnimationManager.GetAnimationBlendTreeWeight(SitActionAnimation.SitTalk);
                break;
            case AnimationSet.GameOver:
                // GameOver plays weight 0 immediately and leaves the weight at -1, so the queued
                // call below is skipped. The remaining set plays nothing.
                PlayCustomAnimation(0, true);
                break;
            case AnimationSet.NickSit:
                break;
        }

        // A weight of -1 means no talking animation was chosen. Otherwise the animation is queued
        // behind any custom animation already playing.
        if (talkingAnimationWeight != -1)
        {
            PlayCustomAnimation(talkingAnimationWeight, false);
        }
    }

    public void PlayCharacterStateAnimation(CharacterState state)
    {
        // Only Walking sets a parameter on entry. Other states get theirs from the Play methods or
        // from the Update cases.
        if (state == CharacterState.Walking)
        {
            AnimationManager.ToggleAnimationParameter(m_animator, CharacterStateAnimation.Walking, true);
        }
    }

    /// <summary>
    /// Plays a one-shot animation on the active animation layer
    /// </summary>
    public void PlayCustomAnimationOnce(float animationWeight)
    {
        // The loop flag is set before PlayCustomAnimation because, when a custom animation is
        // already playing, it is copied into m_loopNextAction for the queued one.
        m_activeAnimationLoop = false;
        PlayCustomAnimation(animationWeight, false);
    }

    /// <summary>
    /// Plays a looping animation on the active animation layer
    /// </summary>
    public void PlayCustomAnimationLoop(float animationWeight)
    {
        m_activeAnimationLoop = true;
        PlayCustomAnimation(animationWeight, false);
    }
    
    /// <summary>
    /// Plays one-shot animation immediately. Does not wait for current loop to complete if character is already playing an animation.
    /// </summary>
    public void PlayImmediateCustomAnimationOnce(float animationWeight)
    {
        m_activeAnimationLoop = false;
        PlayCustomAnimation(animationWeight, true);
    }

    /// <summary>
    /// Plays looping animation immediately. Does not wait for current loop to complete if character is already playing an animation.
    /// </summary>
    public void PlayImmediateCustomAnimationLoop(float animationWeight)
    {
        m_activeAnimationLoop = true;
        PlayCustomAnimation(animationWeight, true);
    }

    /// <summary>
    /// Plays a one-shot animation on the active animation layer
    /// </summary>
    public void PlayCustomAnimationOnce(ActionAnimation animationType)
    {
        // Converts the enum to its blend-tree weight, then behaves like the float overload.
        float animationBlendTreeWeight = AnimationManager.GetAnimationBlendTreeWeight(animationType);

        m_activeAnimationLoop = false;
        PlayCustomAnimation(animationBlendTreeWeight, false);
    }

    /// <summary>
    /// Plays a looping animation on the active animation layer
    /// </summary>
    public void PlayCustomAnimationLoop(ActionAnimation animationType)
    {
        float animationBlendTreeWeight = AnimationManager.GetAnimationBlendTreeWeight(animationType);

        m_activeAnimationLoop = true;
        PlayCustomAnimation(animationBlendTreeWeight, false);
    }
    
    /// <summary>
    /// Plays one-shot animation immediately. Does not wait for current loop to complete if character is already playing an animation.
    /// </summary>
    public void PlayImmediateCustomAnimationOnce(ActionAnimation animationType)
    {
        float animationBlendTreeWeight = AnimationManager.GetAnimationBlendTreeWeight(animationType);

        m_activeAnimationLoop = false;
        PlayCustomAnimation(animationBlendTreeWeight, true);
    }

    /// <summary>
    /// Plays looping animation immediately. Does not wait for current loop to complete if character is already playing an animation.
    /// </summary>
    public void PlayImmediateCustomAnimationLoop(ActionAnimation animationType)
    {
        float animationBlendTreeWeight = AnimationManager.GetAnimationBlendTreeWeight(animationType);

        m_activeAnimationLoop = true;
        PlayCustomAnimation(animationBlendTreeWeight, true);
    }

    public void StopCustomAnimation()
    {
        // Clearing the parameter here as well covers the case where the state is no longer Custom,
        // for example already Idle, so SetCharacterState ends nothing.
        SetCharacterState(CharacterState.Idle);
        AnimationManager.ToggleAnimationParameter(m_animator, CharacterStateAnimation.Custom, false);
    }

    public void StopIdleActionAnimation()
    {
        SetCharacterState(CharacterState.Idle);
        AnimationManager.ToggleAnimationParameter(m_animator, CharacterStateAnimation.IdleAction, false);
    }

    public void SetDefaultAnimation(float animationTypeWeight)
    {
        m_defaultAnimationWeight = animationTypeWeight;
    }

    public void PlayDefaultAnimation()
    {
        if (m_defaultAnimationWeight != -1)
        {
            // Custom is set first so the immediate loop sets the weight instead of queuing it.
            SetCharacterState(CharacterState.Custom);
            PlayImmediateCustomAnimationLoop(m_defaultAnimationWeight);
        }
    }

    public bool IsPlayingIdleAnimation()
    {
        // Checks for the Idle state by name on the active layer.
        return AnimationManager.IsCurrentAnimationState(m_animator, "Idle", m_animationLayerIndex);
    }

    public bool IsPlayingCustomAnimation(ActionAnimation animationType)
    {
        float animationBlendTreeWeight = AnimationManager.GetAnimationBlendTreeWeight(animationType);
        return IsPlayingAnimation(CharacterStateAnimation.Custom, animationBlendTreeWeight);
    }

    public bool IsPlayingCustomAnimation(SitActionAnimation animationType)
    {
        float animationBlendTreeWeight = AnimationManager.GetAnimationBlendTreeWeight(animationType);
        return IsPlayingAnimation(CharacterStateAnimation.Custom, animationBlendTreeWeight);
    }

    public bool IsPlayingCustomAnimation(NickSitActionAnimation animationType)
    {
        float animationBlendTreeWeight = AnimationManager.GetAnimationBlendTreeWeight(animationType);
        return IsPlayingAnimation(CharacterStateAnimation.Custom, animationBlendTreeWeight);
    }

    public bool IsPlayingCustomAnimation(PropActionAnimaton animationType)
    {
        float animationBlendTreeWeight = AnimationManager.GetAnimationBlendTreeWeight(animationType);
        return IsPlayingAnimation(CharacterStateAnimation.Custom, animationBlendTreeWeight);
    }

    public bool IsPlayingTalkingAnimation()
    {
        // Uses the same set-to-animation mapping as PlayTalkingAnimation. GameOver and the
        // remaining set always report false.
        AnimationSet animationSet = (AnimationSet)m_animationLayerIndex;
        bool retValue = false;
        switch (animationSet)
        {
            case AnimationSet.Default:
            default:
                retValue = IsPlayingCustomAnimation(ActionAnimation.StandTalk);
                break;
            case AnimationSet.Sit:
                retValue = IsPlayingCustomAnimation(SitActionAnimation.SitTalk);
                break;
            case AnimationSet.GameOver:
                retValue = false;
                break;
            case AnimationSet.NickSit:
                retValue = false;
                break;
        }
        return retValue;
    }
    #endregion

    public void SetCharacterState(CharacterState state)
    {
        // A repeated state is ignored, so neither m_stateChanged nor the stored previous state
        // changes.
        if (state == m_CharacterState)
        {
            return;
        }

        // Ends the outgoing state's animation first, then records the old state for
        // ChangeCharacterStateBack and flags the change for the next Update.
        EndCurrentStateAnimation();

        m_storedCharacterState = m_CharacterState;
        m_CharacterState = state;
        m_stateChanged = true;
    }

    /// <summary>
    /// Uses the current character state to deactivate the correct animation
    /// </summary>
    public void EndCurrentStateAnimation()
    {
        switch(m_CharacterState)
        {
            case CharacterState.Custom:
                AnimationManager.ToggleAnimationParameter(m_animator, CharacterStateAnimation.Custom, false);
                m_customAnimationPlaying = false;

                //Remove any attached item
                if (m_animationItem != null)
                {
                    // The attached item lives only as long as the Custom state.
                    Destroy(m_animationItem.gameObject);
                    m_animationItemTransform = null;
                }
                break;
            case CharacterState.IdleAction:
                AnimationManager.ToggleAnimationParameter(m_animator, CharacterStateAnimation.IdleAction, false);
                m_idleActionPlayed = false;
                m_idleActionSet = false;
                break;
            case CharacterState.Walking:
                AnimationManager.ToggleAnimationParameter(m_animator, CharacterStateAnimation.Walking, false);
                // Undoes the speed set by SetWalkAnimationSpeed.
                m_animator.speed = 1;
                break;
        }
    }

    public void EnableIdleActions(bool enable)
    {
        m_idleActionsEnabled = enable;
        if (!enable)
        {
            // Disabling idle actions also ends an idle action or a walk in progress, returns the
            // character to Idle and draws a new delay.
            if(m_CharacterState == CharacterState.IdleAction || m_CharacterState == CharacterState.Walking)
            {
                SetCharacterState(CharacterState.Idle);
                m_activeAnimationTimer = (float)(GameManager.s_random.NextDouble() * (MAX_IDLE_ACTION_DELAY - MIN_IDLE_ACTION_DELAY)) + MIN_IDLE_ACTION_DELAY;
            }
        }
    }

    /// <summary>
    /// Returns the current character state
    /// </summary>
    /// <returns></returns>
    public CharacterState GetCharacterState()
    {
        return m_CharacterState;
    }

    /// <summary>
    /// Sets the character back to its previous state. This is useful when the NPC wants to return to a Custom state
    /// and play the animation that is on loop. This will reset the default animation.
    /// </summary>
    public void ChangeCharacterStateBack()
    {
        // Going back swaps the states, because SetCharacterState stores the current one: Custom,
        // then Idle, then back returns to Custom with Idle stored. Returning to Custom is skipped
        // entirely when no default weight is set.
        if (m_storedCharacterState == CharacterState.Custom)
        {
            if (m_defaultAnimationWeight != -1)
            {
                SetCharacterState(m_storedCharacterState);
                PlayImmediateCustomAnimationLoop(m_defaultAnimationWeight);
            }
        }
        else
        {
            SetCharacterState(m_storedCharacterState);
        }
    }

    public void LookAtPlayer()
    {
        if (m_navMeshAgent == null)
        {
            Debug.LogError("GameActionLookAt: Unable to find navMeshAgent on characterToTurn named " + gameObject.name.ToUpper() + " in current scene.");
            return;
        }

        // Only sets the target state. LateUpdate performs the turn.
        m_TurningState = TurningState.TowardPlayer;
    }

    public void LookAtObject(GameObject objectToLookAtGameObject)
    {
        if (m_navMeshAgent == null)
        {
            Debug.LogError("GameActionLookAt: Unable to find navMeshAgent on the character named " + gameObject.name.ToUpper() + " in current scene.");
            return;
        }
        // The turn target is whatever GameAction.GetObjectInstance returns for the given object.
        m_turnTargetGameObject = GameAction.GetObjectInstance(objectToLookAtGameObject);
        m_TurningState = TurningState.TowardObject;
    }

    public void ReturnToDefaultOrientation()
    {
        // There is no agent check here. LateUpdate cancels the turn if no agent exists.
        m_TurningState = TurningState.defaultOrientation;
    }

    public void StopTurning()
    {
        m_TurningState = TurningState.Inactive;
    }

    public void StopNavigation()
    {
        // Uses the agent without a null check. Clearing the path also lets a pending
        // default-orientation turn proceed, since hasPath becomes false.
        m_navMeshAgent.isStopped = true;
        m_navMeshAgent.ResetPath();
    }

    public void SetSpawnPosition(Vector3 spawnPosition)
    {
        m_defaultPosition = spawnPosition;
    }

    public void ReturnToSpawn()
    {
        // Sets the transform directly rather than going through the NavMeshAgent.
        gameObject.transform.position = m_defaultPosition;
    }

    public bool IsTurning()
    {
        return m_TurningState != TurningState.Inactive;
    }

    public void DisplayQuestObjectiveIndicator(bool enabled)
    {
        // Does nothing until the character is flagged and has an indicator object.
        if (questObjectiveFlagged == false || m_importantQuestObjectGameObject == null)
        {
            return;
        }

        if (!isGeneric)
        {
            // Persists the state under the object's name followed by its display name, the same
            // key SetImportantQuestObject reads back.
            StateManager.SetImportantQuestObjectState(this.gameObject.name + mDisplayName, enabled);
        }
        m_importantQuestObjectGameObject.SetActive(enabled);
        m_questIndicatorEnabled = enabled;
    }

    //Used when managing the question indicator behind a conversation
    public void TemporarilyStopDisplayQuestObjectiveIndicator()
    {
        if (questObjectiveFlagged == false || m_importantQuestObjectGameObject == null)
        {
            return;
        }

        // Only hides the object. m_questIndicatorEnabled and the persisted state stay as they
        // were, so DisplayQuestObjectiveIndicator(true) can restore the indicator.
        m_importantQuestObjectGameObject.SetActive(false);
    }

    public void SetImportantQuestObject(GameObject gameObject)
    {
        m_importantQuestObjectGameObject = gameObject;
        // Restores the persisted state for this character's key. This only ever hides the object;
        // it never activates it.
        bool activeState = StateManager.GetImportantQuestObjectState(this.gameObject.name + mDisplayName);
        if(!activeState)
        {
            m_importantQuestObjectGameObject.SetActive(false);
        }
    }

    public bool QuestIndicatorIsEnabled()
    {
        return m_questIndicatorEnabled;
    }
}
