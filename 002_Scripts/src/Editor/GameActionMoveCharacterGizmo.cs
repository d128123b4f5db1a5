/*
 * Marks the object in the Scene view with a green wire sphere of radius 0.5 and a move-to icon
 * half a unit above it.
 */
using UnityEngine;

public class GameActionMoveCharacterGizmo : MonoBehaviour
{
    public void OnDrawGizmos()
    {
        Vector3 position = transform.position;

        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(position, 0.5f);
        Gizmos.DrawIcon(transform.position + (Vector3.up / 2), "moveToIcon.png");
    }
}
