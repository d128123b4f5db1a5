/*
 * Floats a short-lived marker over the player character, keeps it facing the camera, then fades it
 * out and destroys it. CreatePlayerAlertMarker instantiates the prefab, parents it to the player
 * and calls AttachToCharacter with a 2 second duration. That call must happen before the first
 * Update, because Update reads the attached character and the prefab. The marker stays fully
 * opaque for the first 80% of its duration and fades linearly over the rest.
 */
using UnityEngine;

public class CharacterAlertObject : MonoBehaviour
{
    private GameObject m_markerPrefab;
    private Character m_characterAttachedTo;
    private float m_duration;
    private float m_creationTimeStamp;
    private float m_preFadeoutDuration;
    private float m_alphaValue;
    private Material m_material;

    private const float FADEOUT_BEGIN_PERCENT = 0.8f;

	// Use this for initialization
	void Start ()
    {
        m_alphaValue = 1;
	}
	
	// Update is called once per frame
	void Update ()
    {
        // Placed each frame at the character's position, plus the prefab's own position used as an
        // offset.
        gameObject.transform.position = m_characterAttachedTo.transform.position + m_markerPrefab.transform.position;
        // Its forward axis points opposite the camera's view direction, so the marker faces the
        // viewer.
        gameObject.transform.LookAt(gameObject.transform.position + Camera.main.transform.rotation * Vector3.back, Camera.main.transform.rotation * Vector3.up);
        if ((Time.time - m_creationTimeStamp) > m_preFadeoutDuration)
        {
            // Alpha falls by deltaTime divided by the fade span each frame. With a duration of 2,
            // fading starts after 1.6 s and alpha goes from 1 to 0 over the last 0.4 s.
            m_alphaValue = Mathf.Clamp01(m_alphaValue - (Time.deltaTime / (m_duration - m_preFadeoutDuration)));
            if (m_material == null)
            {
                // Accessing Renderer.material on the first child creates a per-object material.
                // OnDestroy destroys it.
                m_material = gameObject.transform.GetChild(0).gameObject.GetComponent<Renderer>().material;
            }
            m_material.color = new Color(1, 1, 1, m_alphaValue);
        }
        if ((Time.time - m_creationTimeStamp) > m_duration)
        {
            Destroy(gameObject);
        }
	}

    void OnDestroy()
    {
        if (m_material != null)
        {
            Destroy(m_material);
        }
    }

    public void AttachToCharacter(Character character, float duration)
    {
        m_creationTimeStamp = Time.time;
        m_characterAttachedTo = character;
        m_duration = duration;
        // For example, a duration of 2 gives a pre-fade time of 1.6.
        m_preFadeoutDuration = m_duration * FADEOUT_BEGIN_PERCENT;
    }

    public static void CreatePlayerAlertMarker(GameObject prefab)
    {
        Character playerCharacter = Quest.playerCharacter;
        GameObject newMarker = Instantiate(prefab, playerCharacter.gameObject.transform.position, Quaternion.identity);
        // Puts the marker on the Ignore Raycast layer so raycasts pass through it.
        newMarker.layer = LayerMask.NameToLayer("Ignore Raycast");
        newMarker.transform.position += QuestManager.m_singleton.m_importantQuestObjectNotification.transform.position;
        newMarker.transform.parent = playerCharacter.transform;
        CharacterAlertObject characterAlert = newMarker.GetComponent<CharacterAlertObject>();
        // Stored so Update can use the prefab's position as the marker's offset.
        characterAlert.m_markerPrefab = prefab;
        characterAlert.AttachToCharacter(playerCharacter, 2.0f);
    }
}
