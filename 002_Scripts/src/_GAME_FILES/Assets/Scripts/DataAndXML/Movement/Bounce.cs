/*
 * Bobs the object up and down, hides its children while the conversation UI is active, and can
 * turn it to face the camera.
 */
using UnityEngine;

public class Bounce : MonoBehaviour
{
    float m_increment; //for oscilation
    public bool rotateToCamera;

    Transform[] trans;

    // Use this for initialization
    void Start()
    {
        // Includes this object's own transform; cached once, so later children are not toggled.
        trans = GetComponentsInChildren<Transform>();
    }

    // Update is called once per frame
    void Update()
    {
        if(InGameConversationUIController.Instance && InGameConversationUIController.Instance.IsActive)
        {
            for(int i = 0; i < trans.Length; i++)
            {
                // Skipping itself keeps Update running.
                if(trans[i].gameObject != gameObject)
                {
                    trans[i].gameObject.SetActive(false);
                }
            }
        }
        else
        {
            for(int i = 0; i < trans.Length; i++)
            {
                trans[i].gameObject.SetActive(true);
            }
        }

        // At 5 radians per second the bob repeats about every 1.26 seconds.
        m_increment += 5.0f * Time.deltaTime;
        transform.Translate(Vector3.up * Mathf.Sin(m_increment) / 200.0f);

        if (rotateToCamera)
        {
            // Faces along the camera's backward axis, keeping the object parallel to the screen.
            transform.LookAt(transform.position + Camera.main.transform.rotation * -Vector3.forward, Camera.main.transform.rotation * Vector3.up);
        }
    }

    public void Orient(Vector3 rotateAmount)
    {
        transform.Rotate(rotateAmount);
    }
}
