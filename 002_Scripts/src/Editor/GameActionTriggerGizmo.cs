/*
 * Marks a trigger volume in the Scene view. The icon file name is assembled from whichever of the
 * enter, stay and exit trigger action components are on the object. The collider's scaled bounds
 * are drawn as a blue wire box only while the object is not selected. The selected flag links the
 * two gizmo callbacks: OnDrawGizmosSelected sets it and the next OnDrawGizmos reads it and then
 * clears it.
 */
using UnityEngine;

public class GameActionTriggerGizmo : MonoBehaviour
{
    public void OnDrawGizmos()
    {
        Vector3 position = transform.position;
        bool onEnter = base.gameObject.GetComponent<GameActionOnTriggerEnter>() != null;
        bool onStay = base.gameObject.GetComponent<GameActionOnTriggerStay>() != null;
        bool onExit = base.gameObject.GetComponent<GameActionOnTriggerExit>() != null;

        // Parts are appended in the fixed order Enter, Stay, Exit, so enter plus exit gives
        // "triggerEnterExit.png" and all three give "triggerEnterStayExit.png".
        string triggerName = "trigger";

        if (onEnter)
        {
            triggerName += "Enter";
        }
        if (onStay)
        {
            triggerName += "Stay";
        }
        if (onExit)
        {
            triggerName += "Exit";
        }

        triggerName += ".png";

        // With none of the three components present no icon is drawn, because the bare
        // "trigger.png" name is never used.
        if ((onEnter | onStay | onExit) == true)
        {
            Gizmos.DrawIcon(position + (Vector3.up / 2), triggerName);
        }

        //If this isnt selected then display the message extent bounds
        if (selected == false)
        {
            Gizmos.color = Color.blue;
            // Each axis of the BoxCollider size is multiplied by the matching local scale, so a
            // size (2,1,1) at scale (3,1,1) draws a 6 by 1 by 1 box. The object must carry a
            // BoxCollider.
            Vector3 size = new Vector3(transform.GetComponent<BoxCollider>().size.x * transform.localScale.x,
                transform.GetComponent<BoxCollider>().size.y * transform.localScale.y,
                transform.GetComponent<BoxCollider>().size.z * transform.localScale.z);
            Gizmos.DrawWireCube(position, size);
        }
        // The flag is cleared after every draw, so the box is hidden only while
        // OnDrawGizmosSelected keeps setting it.
        selected = false;
    }

    /// <summary>
    /// Set by OnDrawGizmosSelected and consumed by the next OnDrawGizmos call.
    /// </summary>
    private bool selected = false;
    public void OnDrawGizmosSelected()
    {
        selected = true;
    }
}
