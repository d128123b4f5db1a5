/*
 * Spawns a male or female NPC prefab at this object's position and rotation, names it, registers
 * it with the spawner base, and sets its animation layer. Update then finishes the setup once the
 * character reports mLoaded: it applies stateOnLoad and, for the Custom state, starts a looping
 * animation picked from one of three animation fields by m_animationSet. Execute runs from Start
 * when spawnOnload is set. hasFinished stays false until Update completes, unless the load state
 * is LookingAt.
 */
using UnityEngine;

public class GameActionSpawnGenericNPC : SpawnCharacter
{
    public enum Gender
    {
        Male,
        Female
    };

    public string characterName;
    public GameObject specificCharacterPrefab;
    public GameObject characterFemalePrefab;
    public GameObject characterMalePrefab;
    public GameObject interactionTriggerPrefab;
    public bool spawnOnload;
    public CharacterState stateOnLoad;
    public ActionAnimation animToPlayOnLoad;
    public SitActionAnimation m_sitAnimationToPlay;
    public NickSitActionAnimation m_nickSitActionToPlay;

    public AnimationSet m_animationSet;

    public Gender gender;

    /// <summary>
    /// Assigned by Execute; Update starts setup only once it is non-null.
    /// </summary>
    Character m_spawnedCharacter = null;

    /// <summary>
    /// Keeps the Update setup to a single run.
    /// </summary>
    private bool m_animationSetUp = false;

    // Use this for initialization
    void Start()
    {
        if (spawnOnload)
            Execute();
    }

    void Update()
    {
        //check the animation layer needs setting up
        if (m_spawnedCharacter != null && !m_animationSetUp)
        {
            // A LookingAt spawn is already finished in Execute, so this block is skipped for it.
            if (m_spawnedCharacter.mLoaded && !hasFinished)
            {
                // A character that is already LookingAt keeps that state, and stateOnLoad is not
                // applied.
                if (m_spawnedCharacter.GetCharacterState() == CharacterState.LookingAt)
                {
                    m_animationSetUp = true;
                    hasFinished = true;
                    return;
                }

                m_spawnedCharacter.SetCharacterState(stateOnLoad);

                if (stateOnLoad == CharacterState.Custom)
                {
                    // Every AnimationSet value overwrites this, because default falls through to
                    // the Default case.
                    float animationWeighting = -1;

                    switch (m_animationSet)
                    {
                        // Unlisted sets use animToPlayOnLoad.
                        default:
                        case AnimationSet.Default:
                            animationWeighting = AnimationManager.GetAnimationBlendTreeWeight(animToPlayOnLoad);
                            break;

                        case AnimationSet.Sit:
                            animationWeighting = AnimationManager.GetAnimationBlendTreeWeight(m_sitAnimationToPlay);
                            break;

                        case AnimationSet.NickSit:
                            animationWeighting = AnimationManager.GetAnimationBlendTreeWeight(m_nickSitActionToPlay);
                            break;
                    }

                    // The same blend tree weight serves as the default animation and the loop that
                    // plays at once.
                    m_spawnedCharacter.SetDefaultAnimation(animationWeighting);
                    m_spawnedCharacter.PlayImmediateCustomAnimationLoop(animationWeighting);
                }

                m_animationSetUp = true;
                hasFinished = true;
            }
        }
    }

    override public void Execute()
    {
        // Without a loaded CharacterManager or an active object, the action completes without
        // spawning anything.
        if (!CharacterManager.mLoaded || !this.gameObject.activeSelf)
        {
            hasExecuted = true;
            hasFinished = true;

            return;
        }

        GameObject newGenericNPC;

        if (gender == Gender.Male)
            newGenericNPC = CharacterManager.SpawnCharacter(characterMalePrefab, this.transform.position, transform.rotation);
        else
            newGenericNPC = CharacterManager.SpawnCharacter(characterFemalePrefab, transform.position, transform.rotation);

        m_spawnedCharacter = newGenericNPC.GetComponent<Character>();
        newGenericNPC.name = characterName;
        m_spawnedCharacter.mDisplayName = characterName;

        GameManager.SetLayerRecursively(newGenericNPC, newGenericNPC.layer);

        if (m_spawnedCharacter == null)
        {
            Debug.LogError("Error: GameActionSpawnGenericNPC.Execute could not find a character");
        }
        else
        {
            setCharacter(m_spawnedCharacter);
        }

        AnimationManager.SetAnimationLayer(m_spawnedCharacter, m_animationSet);

        // LookingAt needs no Update setup, so it finishes at once; other states wait for the
        // character to load.
        if (stateOnLoad == CharacterState.LookingAt)
            hasFinished = true;
        else
            hasFinished = false;

        hasExecuted = true;
        base.Execute();
    }
}
