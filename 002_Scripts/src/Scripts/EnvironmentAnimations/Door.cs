/*
 * Shows a door as open or closed by activating exactly one of two child objects named OPEN and
 * CLOSED. Awake applies the starting m_doorOpen value, and OpenDoor and CloseDoor update the flag
 * and the children together.
 */
using UnityEngine;

public class Door : MonoBehaviour
{
    public bool m_doorOpen;

    private GameObject m_openDoor;
    private GameObject m_closedDoor;

    void Awake()
    {
        // Both children must exist, since reading gameObject from a missing Find result throws.
        m_closedDoor = transform.Find("CLOSED").gameObject;
        m_openDoor = transform.Find("OPEN").gameObject;
        
        if (m_doorOpen)
        {
            m_openDoor.SetActive(true);
            m_closedDoor.SetActive(false);
        }
        else
        {
            m_openDoor.SetActive(false);
            m_closedDoor.SetActive(true);
        }
    }

    void Update()
    {

    }

    public void OpenDoor()
    {
        m_doorOpen = true;
        m_openDoor.SetActive(true);
        m_closedDoor.SetActive(false);
    }

    public void CloseDoor()
    {
        m_doorOpen = false;
        m_openDoor.SetActive(false);
        m_closedDoor.SetActive(true);
    }

    public bool IsOpen()
    {
        return m_doorOpen;
    }
}
