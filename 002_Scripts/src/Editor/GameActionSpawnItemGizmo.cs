/*
 * Marks an item spawn in the Scene view with an icon, a blue wire sphere of radius 0.5 and a
 * yellow ray along the object's facing.
 */
using UnityEngine;

public class GameActionSpawnItemGizmo : MonoBehaviour
{
    public void OnDrawGizmos()
    {
        Vector3 position = transform.position;
        Vector3 localScale = transform.localScale;
        Gizmos.DrawIcon(position + (Vector3.up / 2), "spawnItemIcon.png");

        Gizmos.color = Color.blue;
        Gizmos.DrawWireSphere(position, 0.5f);
        Gizmos.color = Color.yellow;

        // The ray points along local forward and its length is the local scale's magnitude, so a
        // scale of (1,1,1) gives a ray about 1.73 units long.
        Vector3 forward = transform.TransformDirection(Vector3.forward) * localScale.magnitude;
        Gizmos.DrawRay(position, forward);
    }
}
