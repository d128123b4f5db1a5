/*
 * Moves this object with the mouse while keeping the grab point under the cursor; BeginDrag must
 * run before OnDrag to record the offset.
 */
using UnityEngine;

namespace BriveNex.UI
{
    public class DraggableUIScript : MonoBehaviour
    {
        private float OffsetX, OffsetY;

        public void BeginDrag()
        {
            OffsetX = transform.position.x - Input.mousePosition.x;
            OffsetY = transform.position.y - Input.mousePosition.y;

            transform.SetAsLastSibling();
        }

        public void OnDrag()
        {
            transform.position = new Vector3(OffsetX + Input.mousePosition.x, OffsetY + Input.mousePosition.y);
        }
    }
}
