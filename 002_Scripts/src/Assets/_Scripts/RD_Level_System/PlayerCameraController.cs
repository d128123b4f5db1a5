/*
 * Drives the camera this component sits on through three timed transitions: an orientation that
 * blends position and rotation along a supplied curve, a focus change that moves the camera so it
 * keeps the same offset from a new target object, and a field-of-view zoom. Update runs the focus
 * move alone only when no zoom or orientation is active; otherwise it advances those and re-arms
 * the focus each frame, so the focus timer restarts until they end. LateUpdate makes the camera
 * follow the current focus object's frame-to-frame movement. The first instance to wake becomes
 * s_singleton, which SetStaticCamera writes through.
 */
using UnityEngine;

public class PlayerCameraController : MonoBehaviour
{
    public static PlayerCameraController s_singleton = null;

    /// <summary>
    /// When true, LateUpdate stops following the focus object but still tracks its last position,
    /// so turning this off later causes no jump.
    /// </summary>
    private bool m_staticCamera;

    public float m_fovZoomAmount = 10.0f;

    private bool m_isZooming = false;
    private float m_zoomStartTime;
    private float m_zoomStartFOV;
    private float m_zoomDuration;

    private CameraZoomDirection m_zoomDirection;

    private bool m_isFocusing = false;
    private float m_focusStartTime;
    private float m_focusChangeTime;
    private Vector3 m_focusObjectStartPosition;
    private Vector3 m_focusObjectLastPosition;
    /// <summary>
    /// The object the camera currently follows; m_objectToFocus is the one a running focus change
    /// is heading to, and it replaces this only when that change completes.
    /// </summary>
    private GameObject m_focusObject;
    private GameObject m_objectToFocus;
    /// <summary>
    /// Vector from the camera to the old focus object, captured when a focus change starts; the
    /// camera ends at the new object's position minus this vector.
    /// </summary>
    private Vector3 m_directionFromFocusObject;

    private bool m_isOrienting = false;
    private Quaternion m_newRotation;
    private Quaternion m_startRotation;
    private Vector3 m_startPosition;
    private Vector3 m_newPosition;
    private float m_startOrientTime;
    private float m_orientTime;
    private AnimationCurve m_orientCurve;

    /// <summary>
    /// Ease-in-out curve on 0..1 shared by focus moves and zooms; orientations use the caller's
    /// curve instead.
    /// </summary>
    private AnimationCurve m_inOutCurve;

    void Awake()
    {
        if (s_singleton == null)
        {
            s_singleton = this;
        }
        this.m_inOutCurve = AnimationCurve.EaseInOut(0.0f, 0.0f, 1.0f, 1.0f);
    }

    void Update()
    {
        if (this.m_isFocusing && !this.m_isZooming && !this.m_isOrienting)
        {
            MoveCameraToFocusObject();
        }
        else
        {
            if(this.m_isZooming)
                this.ZoomCamera();
            if(this.m_isOrienting)
                this.OrientCamera();
            //a focus waits for the zoom or orientation, then starts from where they leave the camera
            if(this.m_isFocusing)
                this.FocusObject(this.m_objectToFocus, this.m_focusChangeTime);
        }
    }

    void LateUpdate()
    {
        if(this.m_focusObject != null)
        {
            if (!m_staticCamera)
            {
                // Movement of the followed object since last frame, used to carry the camera along
                // without changing its offset.
                Vector3 difference = this.m_focusObject.transform.position - this.m_focusObjectLastPosition;


                if (this.m_isOrienting)
                {
                    // During an orientation only the destination moves, so the blend still ends at
                    // the right offset from a moving object.
                    this.m_newPosition = this.m_newPosition + difference;
                }
                else if (!this.m_isFocusing)
                {
                    // During a focus change nothing is added, because MoveCameraToFocusObject
                    // already reads the new target's current position each frame.
                    this.transform.position = this.transform.position + difference;
                }
            }

            // Updated even for a static camera, so the next difference covers one frame only.
            this.m_focusObjectLastPosition = this.m_focusObject.transform.position;
        }
    }

    private enum CameraZoomDirection { ZoomIn, ZoomOut };

    public void SetOrientation(GameObject cameraObject, float orientTime, AnimationCurve orientCurve, Vector3 destinationOffset)
    {
        // The curve and start pose are stored before the CameraPoint check, so a missing component
        // still overwrites them but starts no blend.
        this.m_orientCurve = orientCurve;

        this.m_startRotation = this.transform.rotation;
        this.m_startPosition = this.transform.position;

        CameraPoint cameraPoint = cameraObject.GetComponent<CameraPoint>();

        if (cameraPoint == null)
        {
            Debug.LogError("Unable to find CameraPoint component on GameObject " + cameraObject);
            return;
        }

        CameraType cameraType = cameraPoint.m_cameraType;

        this.m_newRotation = cameraObject.transform.rotation;

        int playerLayerMask = GameManager.GetLayerMask("Nav System");

        // A FocusPoint point gives the destination directly; any other type gives only a viewing
        // offset that is re-applied at the followed object.
        if (cameraType == CameraType.FocusPoint)
        {
            this.m_newPosition = cameraObject.transform.position;
        }
        else
        {
            //the offset between the camera object and the hit point
            Vector3 cameraOffset = Vector3.zero;

            //cast a ray from the cameraObject position along the forward direction
            RaycastHit[] rh = Physics.RaycastAll(cameraObject.transform.position, cameraObject.transform.forward, 1000.0f, playerLayerMask);
            // Sorting by distance makes the first element the nearest Nav System hit, so the loop
            // below takes that one and stops. Example: point at (0,10,-10) hitting (0,0,0) gives
            // offset (0,10,-10); with the focus object at (5,0,5) the camera goes to (5,10,-5).
            // With no hit the offset stays zero, putting the camera on the focus object itself.
            System.Array.Sort(rh, (a, b) => a.distance.CompareTo(b.distance));
            if(rh.Length != 0)
            {
                foreach (RaycastHit temphit in rh)
                {
                    cameraOffset = cameraObject.transform.position - temphit.point;
                    //break when we hit something
                    break;
                }
            }

            if (this.m_focusObject != null)
                this.m_newPosition = this.m_focusObject.transform.position + cameraOffset;
            else
                this.m_newPosition = cameraObject.transform.position;
        }

        this.m_newPosition = this.m_newPosition + destinationOffset;

        // A zero time snaps to the destination at once.
        if (orientTime == 0.0f)
        {
            this.transform.position = this.m_newPosition;
            this.transform.rotation = this.m_newRotation;
            this.m_isOrienting = false;
        }
        else
        {
            // The blend runs only while the overlay is not fully faded out or level script objects
            // are still loading; otherwise the camera snaps.
            if (InGameFadeOverlayUIController.CurrentFadeState != InGameFadeOverlayUIController.FadeStates.FadedOut || QuestManager.LevelScriptObjectsLoading)
            {
                this.m_isOrienting = true;
                this.m_startOrientTime = Time.time;
                this.m_orientTime = orientTime;
            }
            else
            {
                this.transform.position = this.m_newPosition;
                this.transform.rotation = this.m_newRotation;
                this.m_isOrienting = false;
            }
        }
    }

    public void TranslateCamera(Vector3 translationAmount, float orientTime, AnimationCurve orientCurve)
    {
        Vector3 destinationPosition = this.transform.position + translationAmount;

        this.m_orientCurve = orientCurve;

        this.m_startRotation = this.transform.rotation;
        this.m_startPosition = this.transform.position;

        if (orientTime == 0.0f)
        {
            this.transform.position = destinationPosition;
        }
        else
        {
            this.m_newPosition = destinationPosition;
            // Rotation is kept, so OrientCamera's rotation blend runs from the current rotation to
            // itself and only position changes.
            this.m_newRotation = this.transform.rotation;

            if (InGameFadeOverlayUIController.CurrentFadeState != InGameFadeOverlayUIController.FadeStates.FadedOut || QuestManager.LevelScriptObjectsLoading)
            {
                this.m_isOrienting = true;
                this.m_startOrientTime = Time.time;
                this.m_orientTime = orientTime;
            }
            else
            {
                this.transform.position = destinationPosition;
            }
        }
    }

    public void OrientCamera()
    {
        float timeDifference = Time.time - this.m_startOrientTime;
        // Elapsed fraction of the blend; with m_orientTime 2 and 0.5 s elapsed this is 0.25, which
        // is then shaped by the curve.
        float orientTimePercentage = timeDifference / this.m_orientTime;

        // Clamping to 1 on the last frame lands the camera exactly on the target and ends the
        // orientation.
        if (timeDifference / this.m_orientTime >= 1)
        {
            this.m_isOrienting = false;
            orientTimePercentage = 1;
        }

        float curveEvaluation = this.m_orientCurve.Evaluate(orientTimePercentage);

        // Start pose stays fixed while m_newPosition may be shifted by LateUpdate, so the path
        // bends toward a moving target.
        this.transform.position = Vector3.Lerp(this.m_startPosition, this.m_newPosition, curveEvaluation);
        this.transform.rotation = Quaternion.Lerp(this.m_startRotation, this.m_newRotation, curveEvaluation);
    }

    public bool CameraIsOrienting()
    {
        return this.m_isOrienting;
    }

    public void SetFocusObject(GameObject objectToFocus)
    {
        this.m_focusObject = objectToFocus;
        // Recording the current position makes LateUpdate's first difference zero instead of a
        // jump.
        this.m_focusObjectLastPosition = this.m_focusObject.transform.position;
    }

    public void FocusObject(GameObject objectToFocus, float changeTime)
    {
        this.m_isFocusing = true;
        //focus object is the object we are currently focusing on
        this.m_objectToFocus = objectToFocus;
        //time it will take us to change the focus object
        this.m_focusChangeTime = changeTime;
        this.m_focusStartTime = Time.time;

        this.m_focusObjectStartPosition = this.transform.position;

        this.m_directionFromFocusObject = Vector3.zero;

        // With no current focus object the direction stays zero, so the camera will end on the new
        // object's position.
        if (this.m_focusObject)
            this.m_directionFromFocusObject = this.m_focusObject.transform.position - this.transform.position;
    }

    public void MoveCameraToFocusObject()
    {
        //getting current percentage of focusing
        float timeDifference = Time.time - this.m_focusStartTime;
        // Elapsed fraction of the focus change, clamped below on completion.
        float focusPercentage = timeDifference / this.m_focusChangeTime;

        //if we have reached 100% focus
        if (timeDifference / this.m_focusChangeTime >= 1)
        {
            this.m_isFocusing = false;
            //set our focus to the target object
            this.m_focusObject = this.m_objectToFocus;

            // Resetting the last position stops LateUpdate from adding the switch as movement on
            // the next frame.
            this.m_focusObjectLastPosition = this.m_focusObject.transform.position;
            focusPercentage = 1;
        }
        
        float curveEval = this.m_inOutCurve.Evaluate(focusPercentage);
        Vector3 castPoint = this.m_focusObjectStartPosition;
        // Destination keeps the camera's old offset; example: camera (0,10,-10) and old focus
        // (0,0,0) give direction (0,-10,10), so a new object at (4,0,0) yields (4,10,-10).
        Vector3 finalTransform = this.m_objectToFocus.transform.position - this.m_directionFromFocusObject;

        this.transform.position = Vector3.Lerp(castPoint, finalTransform, curveEval);
    }

    public bool FocusCompleted()
    {
        return !this.m_isFocusing;
    }

    public void ZoomInCamera(float changeTime = 1.0f)
    {
        // A zoom request during a running zoom is ignored rather than queued or restarted.
        if(this.m_isZooming)
        {
            return;
        }
        this.m_zoomStartTime = Time.time;
        this.m_zoomDirection = CameraZoomDirection.ZoomIn;
        this.m_zoomDuration = changeTime;
        // The zoom is relative to the field of view at the moment it starts, so repeated zoom-ins
        // keep narrowing it.
        this.m_zoomStartFOV = this.GetComponent<Camera>().fieldOfView;
        this.m_isZooming = true;
    }

    public void ZoomOutCamera(float zoomDuration = 1.0f)
    {
        if(this.m_isZooming)
        {
            return;
        }
        this.m_zoomStartTime = Time.time;
        this.m_zoomDirection = CameraZoomDirection.ZoomOut;
        this.m_zoomDuration = zoomDuration;
        this.m_zoomStartFOV = this.GetComponent<Camera>().fieldOfView;
        this.m_isZooming = true;
    }

    void ZoomCamera()
    {
        float timeDifference = Time.time - this.m_zoomStartTime;
        float zoomPercentage = timeDifference / this.m_zoomDuration;

        // Clamp and stop on the last frame so the final value is exact.
        if(zoomPercentage >= 1)
        {
            this.m_isZooming = false;
            zoomPercentage = 1;
        }

        float curveEval = this.m_inOutCurve.Evaluate(zoomPercentage);

        switch (this.m_zoomDirection)
        {
            case CameraZoomDirection.ZoomIn:
                {

                    // Example: starting at 60 with m_fovZoomAmount 10, zooming in eases to 50 and
                    // zooming out to 70.
                    float targetFOV = this.m_zoomStartFOV - this.m_fovZoomAmount;
                    this.GetComponent<Camera>().fieldOfView = Mathf.Lerp(this.m_zoomStartFOV, targetFOV, curveEval);
                    break;
                }
            case CameraZoomDirection.ZoomOut:
                {
                    float targetFOV = this.m_zoomStartFOV + this.m_fovZoomAmount;
                    this.GetComponent<Camera>().fieldOfView = Mathf.Lerp(this.m_zoomStartFOV, targetFOV, curveEval);
                    break;
                }
            default:
                break;
        }
    }

    public static void SetStaticCamera(bool isStatic)
    {
        // Goes through the singleton, so it needs a controller to have woken first.
        s_singleton.m_staticCamera = isStatic;
    }
}
