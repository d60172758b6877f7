/*
 * Makes an object on layer 31 touchable: TouchManager assigns a touch through Pr_Touch, and this
 * class then follows that finger by fingerId. For DRAG objects, the first assignment raises Began
 * and each move updates the x/z position and raises Moved. Lifting, cancelling or losing the
 * finger raises Ended, with a Moved first if the finger never moved. For TOUCH_ITEM objects, the
 * first assignment raises a single Stationary tap, and FixedUpdate keeps the object over a
 * followed target. ResetTouch clears the finger so that the next assignment counts as a new start.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class TouchUserInfo : MonoBehaviour {

    /// <summary>
    /// The phase means: Began = drag start, Moved = drag move, Ended = drag end, Stationary = tap.
    /// </summary>
    public delegate void OnEventTouchUserInfo(TouchUserInfo vrpInfo, TouchPhase vrpPhase);

    private GameObject vrcTargetToFollow = null;
    private En_BlockType vrcBlockType = En_BlockType.None;
    private Collider vrcCollider = null;
    /// <summary>
    /// Holds either the world point of the first touch or the object's screen position, depending
    /// on CenterToTouch.
    /// </summary>
    private Vector3 vrcDistance;
    private float vrcPositionX;
    private float vrcPositionY;

    // Indicates whether touch was moved
    private bool vrcWasMoving = false;
    private Touch? vrcTouch;


    /// <summary>
    /// When true, the object jumps under the finger; when false, it keeps the offset it had from
    /// the finger at touch start.
    /// </summary>
    public bool CenterToTouch = true;

    public bool TouchControllUserServer = true;
    public En_TouchType TouchType;
    public bool LogTouch = false;
    public GameRules Pr_GameRules { get; internal set; }

    /// <summary>
    /// Offsets are computed and Began or tap is raised only on the change from no touch to a touch;
    /// later assignments just replace the stored touch. Example with CenterToTouch false: object at
    /// screen (100,200), touch at (130,210) gives offsets 30 and 10. A later touch at (160,240)
    /// then places the object at screen (130,230).
    /// </summary>
    public Touch? Pr_Touch {
        get {
            return vrcTouch;
        }
        set {

            // Initialize the distance with the first value and not each time you receive another value

            if(vrcTouch == null && value != null)
            {
                if(CenterToTouch)
                {
                    vrcDistance = Camera.main.ScreenToWorldPoint(value.Value.position);
                    vrcPositionX = vrcDistance.x;
                    vrcPositionY = vrcDistance.y;
                }
                else
                {
                    vrcDistance = Camera.main.WorldToScreenPoint(transform.position);
                    vrcPositionX = value.Value.position.x - vrcDistance.x;
                    vrcPositionY = value.Value.position.y - vrcDistance.y;
                }

                if (IsCorrectTouchType(En_TouchType.DRAG))
                {
                    InvokeDragStarted();
                }
                else if (IsCorrectTouchType(En_TouchType.TOUCH_ITEM))
                {
                    InvokeTapEvent();
                }
            }

            vrcTouch = value;
        }
    }

    void Awake () {
        // Puts the object on the layer that TouchManager raycasts against.
        gameObject.layer = 31;

        InitCollider();
	}

    void Start()
    {
        Pr_GameRules = FindObjectOfType<GameRules>();
    }

    private void InitCollider()
    {
        if (vrcCollider == null)
        {
            vrcCollider = GetComponent<Collider>();
        }
    }

    /// <summary>
    /// Disabling the collider also makes IsTouchForCorrectUser false, so TouchManager no longer
    /// assigns touches.
    /// </summary>
    public void SetTouchEnable(bool vrpEnabled)
    {
        InitCollider();
        vrcCollider.enabled = vrpEnabled;
    }

    public En_BlockType GetFollowedType()
    {
        return vrcBlockType;
    }

    /// <summary>
    /// True only when TouchControllUserServer is set and the collider is enabled.
    /// </summary>
    public bool IsTouchForCorrectUser()
    {
        bool lvTouchEnagled = true;

        return TouchControllUserServer && vrcCollider.enabled == lvTouchEnagled;
    }

    public bool IsCorrectTouchType(En_TouchType vrpTouchType)
    {
        return vrpTouchType == TouchType;
    }

    /// <summary>
    /// Also records the block type returned by GetFollowedType; the other overload and
    /// UnfollowAnyTarget leave that type unchanged.
    /// </summary>
    public void FollowTarget(GameObject vrpObject, En_BlockType vrpBlockType)
    {
        vrcTargetToFollow = vrpObject;
        vrcBlockType = vrpBlockType;
    }

    public void UnfollowAnyTarget()
    {
        vrcTargetToFollow = null;
    }

    public void FollowTarget(GameObject vrpObject)
    {
        vrcTargetToFollow = vrpObject;
    }

    /// <summary>
    /// Only DRAG objects holding a touch move; the screen position is converted to a world point
    /// and applied to x and z.
    /// </summary>
    public void UpdatePositionTouch()
    {
        if (TouchType != En_TouchType.DRAG)
            return;

        if (Pr_Touch == null)
            return;

        Vector3 lvWorldPos = Vector3.zero;

        if (CenterToTouch)
        {
            lvWorldPos = Camera.main.ScreenToWorldPoint(Pr_Touch.Value.position);
        }
        else
        {
            Vector3 lvUpdatedPosition = new Vector3(Pr_Touch.Value.position.x - vrcPositionX, Pr_Touch.Value.position.y - vrcPositionY, vrcDistance.z);
            lvWorldPos = Camera.main.ScreenToWorldPoint(lvUpdatedPosition);
        }

        UpdatePosition(lvWorldPos);
    }

    /// <summary>
    /// The height (y) is never changed by dragging.
    /// </summary>
    private void UpdatePosition(Vector3 vrpWorldPos)
    {
        if(TouchType == En_TouchType.DRAG)
        {
            Vector3 lvPosition = transform.position;

            lvPosition.x = vrpWorldPos.x;
            lvPosition.z = vrpWorldPos.z;

            transform.position = lvPosition;
        }
    }

    /// <summary>
    /// TOUCH_ITEM objects with a target are placed over the target's x and z at a fixed height of
    /// 15.
    /// </summary>
    void FixedUpdate()
    {
        if (vrcTargetToFollow != null && TouchType == En_TouchType.TOUCH_ITEM)
        {
            Vector3 lvTargetPosition = vrcTargetToFollow.transform.position;

            transform.position = new Vector3(lvTargetPosition.x, 15.0f, lvTargetPosition.z);
        }
    }
	
	/// <summary>
	/// Does nothing while the game is paused, so the finger is neither followed nor ended until
	/// play resumes.
	/// </summary>
	void Update () {
        if (Pr_GameRules.Pr_GameIsPaused)
        {
            return;
        }

        if (Pr_Touch != null)
        {
            bool lvTouching = false;

            for (int i = 0; i < Input.touchCount; i++)
            {
                // EndTouch clears Pr_Touch inside the loop, and this check then stops the scan.
                if (Pr_Touch == null)
                {
                    break;
                }

                Touch lvTouch = Input.GetTouch(i);

                if (lvTouch.fingerId != Pr_Touch.Value.fingerId)
                {
                    continue;
                }

                lvTouching = true;

                switch (lvTouch.phase)
                {
                    // When the finger begins to move you have to change the property for updating the position

                    case TouchPhase.Moved:
                        if (LogTouch)
                            DebugOnTouchEvent(TouchPhase.Moved);

                        vrcWasMoving = true;

                        if (IsCorrectTouchType(En_TouchType.DRAG))
                        {
                            // Reassigning a non-null touch only refreshes the stored position; it
                            // does not raise Began again.
                            Pr_Touch = lvTouch;
                            UpdatePositionTouch();
                            InvokeDragMoved();
                        }
                        break;
                    case TouchPhase.Stationary:

                        if (LogTouch)
                            DebugOnTouchEvent(TouchPhase.Stationary);

                        break;
                    case TouchPhase.Ended:
                    case TouchPhase.Canceled:

                        if (LogTouch)
                            DebugOnTouchEvent(lvTouch.phase);

                        // The finger is no longer in motion, then stop the update

                        EndTouch(lvTouch);

                        break;
                }
            }

            // If the tracked fingerId is missing from this frame's touches, the touch is ended
            // without a final position update.
            if (!lvTouching)
            {
                EndTouch(null);
            }
        }
    }

    // Event raised when the finger is removed from the device

    private void EndTouch(Touch? vrpTouch)
    {
        if (IsCorrectTouchType(En_TouchType.DRAG))
        {
            if (vrpTouch != null)
            {
                Pr_Touch = vrpTouch.Value;
                UpdatePositionTouch();
            }

            if (!vrcWasMoving)
            {
                InvokeDragMoved();
            }

            InvokeDragEnded();
        }


        ResetTouch();
    }

    private void InvokeDragStarted()
    {
        if (LogTouch)
            DebugOnTouchEvent(TouchPhase.Began);

        InvokeEventTouch(TouchPhase.Began);
    }

    private void InvokeDragMoved()
    {
        if (LogTouch)
            DebugOnTouchEvent(TouchPhase.Moved);

        InvokeEventTouch(TouchPhase.Moved);
    }

    private void InvokeDragEnded()
    {
        if (LogTouch)
            DebugOnTouchEvent(TouchPhase.Ended);

        InvokeEventTouch(TouchPhase.Ended);
    }

    private void InvokeTapEvent()
    {
        if (LogTouch)
            DebugOnTouchEvent(TouchPhase.Stationary, vrpTapped: true);

        InvokeEventTouch(TouchPhase.Stationary);
    }

    /// <summary>
    /// The handler list is read once into a local and invoked only if a subscriber exists.
    /// </summary>
    private void InvokeEventTouch(TouchPhase vrpPhase)
    {
        OnEventTouchUserInfo lvEventDrag = Ev_TouchEvents;

        if (lvEventDrag != null)
        {
            lvEventDrag(this, vrpPhase);
        }
    }

    /// <summary>
    /// Writes to the first ScreenLogText in the scene if there is one; otherwise the message is
    /// dropped.
    /// </summary>
    private void DebugOnTouchEvent(TouchPhase vrpPhase, bool vrpTapped = false, bool vrpReset = false)
    {
        string lvMessage = null;

        if(vrpReset)
        {
            lvMessage = "TOUCH RESET";
        }
        else if(vrpTapped)
        {
            lvMessage = "TOUCH TAPPED EVENT";
        }
        else
        {
            lvMessage = "TOUCH PHASE " + vrpPhase.ToString();
        }

        ScreenLogText lvLog = FindObjectOfType<ScreenLogText>();

        if(lvLog != null)
        {
            lvLog.AddText(lvMessage);
        }
    }

    /// <summary>
    /// Clearing Pr_Touch makes the next assignment count as a new touch, raising Began or a tap
    /// again.
    /// </summary>
    public void ResetTouch()
    {
        if (LogTouch)
            DebugOnTouchEvent(TouchPhase.Canceled, vrpReset: true);

        vrcWasMoving = false;
        Pr_Touch = null;
    }

    // Raised when there is a drag or tap event
    public event OnEventTouchUserInfo Ev_TouchEvents;
}
