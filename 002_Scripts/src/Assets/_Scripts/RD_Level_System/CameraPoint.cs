using UnityEngine;

/** A place the player camera can be oriented to: a Static or Dynamic point keeps the camera's offset to what it
 *  looks at, a FocusPoint puts the camera right at the point. */
public class CameraPoint : MonoBehaviour
{
	public CameraType m_cameraType;
}
