using UnityEngine;

public class GameActionExaminableObjectGizmo : MonoBehaviour
{
    public void OnDrawGizmos()
    {
        Vector3 position = transform.position;
        Gizmos.DrawIcon(position + (Vector3.up / 2), "examineIcon.png");

        //If this isnt selected then display the examine extent sphere object
        if (selected == false)
        {
            Gizmos.color = Color.blue;
            Gizmos.DrawWireSphere(position, 0.5f);
        }
        selected = false;
    }

    private bool selected = false;
    public void OnDrawGizmosSelected()
    {
        selected = true;
    }
}
