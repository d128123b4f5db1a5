/*
 * Marks a spawn point in the Scene view. The icon is the NPC version when a GameActionSpawnNPC
 * component sits on the same object and the player version otherwise. A blue wire sphere and a
 * yellow ray along the object's facing are drawn in both cases.
 */
using UnityEngine;

public class GameActionSpawnPointGizmo : MonoBehaviour
{
    public void OnDrawGizmos()
    {
        Vector3 position = transform.position;
        Vector3 localScale = transform.localScale;

        // The component converts to false when it is absent, which selects the player icon below.
        if (transform.GetComponent<GameActionSpawnNPC>())
        {
            Gizmos.DrawIcon(position + (Vector3.up / 2), "spawnPointIcon.png");
        }
        else
        {
            Gizmos.DrawIcon(position + (Vector3.up / 2), "spawnPointIconPlayer.png");
        }

        Gizmos.color = Color.blue;
        Gizmos.DrawWireSphere(position, 0.5f);
        Gizmos.color = Color.yellow;

        // The ray length is the local scale's magnitude; at unit scale this is sqrt(3), about
        // 1.73.
        Vector3 forward = transform.TransformDirection(Vector3.forward) * localScale.magnitude;
        Gizmos.DrawRay(position, forward);
    }

}
