/*
 * Holds a prefab to clone at this object's position and rotation, but the component removes itself
 * in Start.
 */
using UnityEngine;

public class NPCSpawnerCreator:MonoBehaviour
{

    public GameObject gameActionPrefab;
   
    void Start()
    {
        Destroy(this);
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SpawnGameActionObject()
    {
        Instantiate(gameActionPrefab, transform.position, transform.rotation);
    }
}
