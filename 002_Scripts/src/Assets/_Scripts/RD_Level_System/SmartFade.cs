/*
 * Fades scenery between this object and the player character: each frame a capsule cast toward the
 * player finds blocking parts, and every FadeObject under a blocking part's parent is faded out,
 * then faded back in once that parent no longer blocks. Parents are tracked in fadeOutParents and
 * fadeInParents, while per-part entries move between the objectsToFadeOut and objectsToFadeIn
 * dictionaries, keeping their current alpha when they switch direction. Each frame collects hit
 * parents, moves unhit parents to fading in, then steps both fades by 0.1 alpha per frame, not
 * scaled by time.
 */
using System.Collections.Generic;
using UnityEngine;

public class SmartFade : MonoBehaviour
{
    GameObject playerCharacter;

    List<GameObject> fadeOutParents = new List<GameObject>();
    List<GameObject> fadeInParents = new List<GameObject>();

    Dictionary<GameObject, ObjectToFade> objectsToFadeOut = new Dictionary<GameObject, ObjectToFade>();
    Dictionary<GameObject, ObjectToFade> objectsToFadeIn = new Dictionary<GameObject, ObjectToFade>();
    /// <summary>
    /// Parents found blocking this frame; cleared and rebuilt every Update.
    /// </summary>
    List<GameObject> hitParents = new List<GameObject>();
    List<GameObject> objectsFadedIn = new List<GameObject>();

    Vector3 capsuleCastTop;
    Vector3 capsuleCastBottom;

    Shader fadeShader;

    int castLayerMask;

    /// <summary>
    /// Per-part fade state: material holds per-renderer copies using the transparent shader, and
    /// previousMaterial holds the shared originals put back when the fade-in finishes.
    /// </summary>
    private struct ObjectToFade
    {
        public GameObject reference;
        public Material[] material;
        public Material[] previousMaterial;
    }

    // Start is called before the first frame update
    void Start()
    {
        fadeShader = Shader.Find("Transparent/Diffuse");
        castLayerMask = GameManager.GetLayerMask("Gameplay") | GameManager.GetLayerMask("Design");
    }

    // Update is called once per frame
    void Update()
    {
        // Capsule runs from 3 units above to 1 unit below this object, radius 2, swept the full
        // distance to the player.
        capsuleCastTop = transform.position;
        capsuleCastTop.y += 3;
        capsuleCastBottom = transform.position;
        capsuleCastBottom.y--;

        if (Quest.playerCharacter == null)
            return;

        playerCharacter = Quest.playerCharacter.gameObject;

        Vector3 difference = playerCharacter.transform.position - this.transform.position;
        float distance = Vector3.Distance(this.transform.position, playerCharacter.transform.position);

        RaycastHit[] hits = Physics.CapsuleCastAll(capsuleCastTop, capsuleCastBottom, 2.0f, difference, distance, castLayerMask);

        hitParents.Clear();
        if (hits.Length != 0)
        {
            for (int i = 0; i < hits.Length; i++)
            {
                RaycastHit hit = hits[i];
                // A parent already fading out only needs to be marked as still blocking.
                if (this.fadeOutParents.Contains(hit.transform.parent.gameObject))
                {
                    hitParents.Add(hit.transform.parent.gameObject);
                }
                else if (this.fadeInParents.Contains(hit.transform.parent.gameObject))
                {
                    hitParents.Add(hit.transform.parent.gameObject);
                    // A parent fading back in reverses: parts still fading in move to the fade-out
                    // set with their current alpha, so no new material copies are made.
                    foreach (FadeObject fadeObject in hit.transform.parent.GetComponentsInChildren<FadeObject>())
                    {
                        if (objectsToFadeIn.ContainsKey(fadeObject.gameObject))
                        {
                            ObjectToFade otf = objectsToFadeIn[fadeObject.gameObject];
                            objectsToFadeOut.Add(fadeObject.gameObject, otf);
                            objectsToFadeIn.Remove(fadeObject.gameObject);
                        }
                    }
                    fadeInParents.Remove(hit.transform.parent.gameObject);
                    fadeOutParents.Add(hit.transform.parent.gameObject);
                }
                else
                {
                    // A new parent is added only if the collider's own object has a FadeObject;
                    // then all its FadeObject children fade.
                    if(hit.transform.gameObject.GetComponent<FadeObject>() != null)
                        AddObjectToFadeOut(hit.transform.parent.gameObject);
                }
            }
        }

        AddObjectsToFadeIn();
        FadeObjectsIn();
        FadeObjectsOut();
    }

    void AddObjectToFadeOut(GameObject parent)
    {
        hitParents.Add(parent);
        fadeOutParents.Add(parent);
        foreach (FadeObject fadeObject in parent.transform.GetComponentsInChildren<FadeObject>())
        {
            //a part still fading in (its parent left fadeInParents when a sibling finished) turns back from where it is
            if (this.objectsToFadeIn.ContainsKey(fadeObject.gameObject))
            {
                this.objectsToFadeOut.Add(fadeObject.gameObject, this.objectsToFadeIn[fadeObject.gameObject]);
                this.objectsToFadeIn.Remove(fadeObject.gameObject);
                continue;
            }
            ObjectToFade otf;
            otf.reference = fadeObject.gameObject;
            // Shared materials are kept for restoring, while copies get the fade shader so the
            // original assets are never altered.
            otf.previousMaterial = otf.reference.GetComponent<MeshRenderer>().sharedMaterials;
            otf.material = new Material[otf.previousMaterial.Length];
            for(int i = 0;i < otf.previousMaterial.Length; i++)
            {
                otf.material[i] = new Material(otf.previousMaterial[i]);
                otf.material[i].shader = fadeShader;
                otf.reference.GetComponent<MeshRenderer>().materials = otf.material;
            }

            // Guards against a part already present, which would make Add throw.
            if (!this.objectsToFadeOut.ContainsKey(fadeObject.gameObject))
            {
                this.objectsToFadeOut.Add(fadeObject.gameObject, otf);
            }
        }
    }

    void AddObjectsToFadeIn()
    {
        // Walks backward because parents are removed from the list inside the loop.
        for (int i = fadeOutParents.Count - 1; i >= 0; i--)
        {
            GameObject parent = fadeOutParents[i];
            if (!hitParents.Contains(parent))
            {
                fadeOutParents.Remove(parent);
                fadeInParents.Add(parent);
                foreach (FadeObject fadeObject in parent.GetComponentsInChildren<FadeObject>())
                {
                    ObjectToFade otf = objectsToFadeOut[fadeObject.gameObject];
                    objectsToFadeOut.Remove(fadeObject.gameObject);
                    objectsToFadeIn.Add(fadeObject.gameObject, otf);
                }
            }
        }
    }

    void FadeObjectsOut()
    {
        foreach (ObjectToFade otf in this.objectsToFadeOut.Values)
        {
            foreach (Material material in otf.material)
            {
                // fadeTo is a percentage: with fadeTo 30 the limit is 0.3, and alpha starting at 1
                // drops 0.1 per frame until it is no longer above 0.3.
                if (material.color.a > otf.reference.GetComponent<FadeObject>().fadeTo / 100.0f)
                {
                    material.color = new Color(material.color.r, material.color.g, material.color.b, material.color.a - 0.1f);
                }
            }
        }
    }

    void FadeObjectsIn()
    {
        objectsFadedIn.Clear();
        foreach (ObjectToFade otf in objectsToFadeIn.Values)
        {
            foreach (Material material in otf.material)
            {
                if (material.color.a < 1)
                {
                    material.color = new Color(material.color.r, material.color.g, material.color.b, material.color.a + 0.1f);
                }
                else
                {
                    objectsFadedIn.Add(otf.reference);
                    // Once opaque again, the original shared materials go back on the renderer and
                    // the copies are destroyed.
                    otf.reference.GetComponent<Renderer>().sharedMaterials = otf.previousMaterial;
                    foreach (Material fadeMaterial in otf.material)
                        Destroy(fadeMaterial);
                }
            }
        }
        // Removal is deferred to this loop because the dictionary cannot change while its values
        // are being enumerated.
        for (int i = 0; i < objectsFadedIn.Count; i++)
        {
            GameObject objectFadedIn = objectsFadedIn[i];
            // The parent leaves fadeInParents as soon as any of its parts finishes, even if
            // siblings are still fading.
            if (fadeInParents.Contains(objectFadedIn.transform.parent.gameObject))
            {
                fadeInParents.Remove(objectFadedIn.transform.parent.gameObject);
            }
            objectsToFadeIn.Remove(objectFadedIn);
        }
    }
}
