/*
 * Marks a teleport target in the Scene view with a green wire sphere, an icon chosen by the
 * GameActionTeleportCharacter component on the same object, and a yellow ray along the object's
 * facing.
 */
using UnityEngine;

public class GameActionTeleportCharacterGizmo : MonoBehaviour
{
    public void OnDrawGizmos()
    {
        Vector3 position = transform.position;
        Vector3 localScale = transform.localScale;

        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(position, 0.5f);

        // Display a different marker for player vs enemy.
        GameActionTeleportCharacter tpComponent = GetComponent<GameActionTeleportCharacter>();
        // Without that component no icon is drawn, but the sphere and the ray still are.
        if (tpComponent != null)
        {
            // m_IsPlayer picks the player icon; any other value picks the character icon.
            if (tpComponent.m_IsPlayer)
            {
                Gizmos.DrawIcon(transform.position + (Vector3.up / 2), "teleportPlayer.png");
            }
            else
            {
                Gizmos.DrawIcon(transform.position + (Vector3.up / 2), "teleportCharacter.png");
            }
        }

        Gizmos.color = Color.yellow;

        // The facing ray is scaled by the magnitude of the local scale, so scaling the object
        // lengthens it.
        Vector3 forward = transform.TransformDirection(Vector3.forward) * localScale.magnitude;
        Gizmos.DrawRay(position, forward);
    }
}
