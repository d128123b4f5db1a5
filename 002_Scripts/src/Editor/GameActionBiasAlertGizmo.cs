/*
 * Draws a Scene view icon half a unit above the object and, unless selected, a blue wire box sized
 * to its BoxCollider.
 */
using UnityEngine;

public class GameActionBiasAlertGizmo : MonoBehaviour
{
    public void OnDrawGizmos()
    {
        Vector3 position = transform.position;
        Gizmos.DrawIcon(position + (Vector3.up / 2), "critBiasIcon.png");

        //If this isnt selected then display the message extent bounds
        if (selected == false)
        {
            Gizmos.color = Color.blue;
            // Collider size times local scale per axis: size (2,1,1) at scale (3,1,1) draws a 6 by
            // 1 by 1 box.
            Vector3 size = new Vector3(transform.GetComponent<BoxCollider>().size.x * transform.localScale.x,
                transform.GetComponent<BoxCollider>().size.y * transform.localScale.y,
                transform.GetComponent<BoxCollider>().size.z * transform.localScale.z);
            Gizmos.DrawWireCube(position, size);
        }
        selected = false;
    }

    private bool selected = false;
    public void OnDrawGizmosSelected()
    {
        selected = true;
    }
}
