/*
 * World-space text label that follows a parent object at a fixed offset and turns with the camera
 * each frame. It destroys itself while a conversation or cutscene overlay is shown. Initialize
 * sets the text, the parent and the offset.
 */
using UnityEngine;
using TMPro;

public class Nameplate : MonoBehaviour
{
    [SerializeField]
    private TextMeshPro _textMesh;
    private Vector3 m_offset = new Vector3(0, 0, 0);
    private GameObject m_parentObject;

    private void Update()
    {
        // Both UI checks run before any positioning, so a hidden label never moves.
        if(InGameConversationUIController.Instance && InGameConversationUIController.Instance.IsActive)
        {
            Destroy(this.gameObject);
            return;
        }

        if (CutsceneOverlayUIController.Instance && CutsceneOverlayUIController.Instance.IsActive)
        {
            Destroy(this.gameObject);
            return;
        }

        if (m_parentObject)
        {
            transform.position = m_offset + m_parentObject.transform.position;
        }

        // Uses the camera's rotation rather than its position, so every label stays parallel to
        // the view plane.
        transform.LookAt(transform.position + Camera.main.transform.rotation* Vector3.back, Camera.main.transform.rotation*Vector3.up);
    }

    public void Initialize( string text, GameObject parent, Vector3 offset )
    {
        _textMesh.text = text;
        // A queue above the default transparent value of 3000 draws the label after ordinary
        // transparent geometry.
        _textMesh.GetComponent<Renderer>().material.renderQueue = 3200;
        m_parentObject = parent;
        m_offset = offset;
    }
}
