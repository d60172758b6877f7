/*
 * Tracks one drag gesture on this object, driven either by TouchUserInfo events or by direct
 * calls. Each accepted step moves the object's transform and raises Ev_Drag with the new state and
 * position. The state goes from None to Started to Draging to Ended, and ResetDrag returns it to
 * None. The start and end times and positions feed Pr_TimeDrag and GetDistanceDrag, and
 * Pr_TimeInOnePosition measures how long the object stayed put before the drag ended.
 */
using UnityEngine;

public class Drag : MonoBehaviour {
    public delegate void OnDrag(Drag vrpDrag, En_DragState vrpState, Vector3 vrpWorldPos);

    public event OnDrag Ev_Drag;

    /// <summary>
    /// A value of -1 marks a time that has not been recorded yet; Pr_TimeDrag relies on this.
    /// </summary>
    private float vrcTimeDragStarted;
    private float vrcTimeDragEnded;

    private float vrcTimeInOnePositionStart;
    private float vrcTimeInOnePositionEnd;

    private Vector3 vrcDragStartPosition;
    private Vector3 vrcDragEndPosition;

    public En_DragState Pr_DragState { get; internal set; }
    public bool Pr_DragEverStarted { get; internal set; }

    public Vector3 Pr_DragStartPosition {
        get { return this.vrcDragStartPosition; }
    }

    /// <summary>
    /// The start mark is reset on every move of at least 1 unit, and the end mark is set in
    /// EndDrag, so after the drag ends this is the time from the last large move to the end; before
    /// that it holds values from an earlier drag.
    /// </summary>
    public float Pr_TimeInOnePosition {
        get { return this.vrcTimeInOnePositionEnd - this.vrcTimeInOnePositionStart; }
    }

    /// <summary>
    /// This is 0 before any drag starts, grows while the drag runs, and stays fixed once the drag
    /// ends. For example, a drag started at 2.0 gives 1.5 at time 3.5.
    /// </summary>
    public float Pr_TimeDrag {
        get {
            if (this.vrcTimeDragStarted < 0f) {
                return 0f;
            }

            if (this.vrcTimeDragEnded < 0f) {
                return Time.time - this.vrcTimeDragStarted;
            }

            return this.vrcTimeDragEnded - this.vrcTimeDragStarted;
        }
    }

    public TouchUserInfo TouchInfo;

	void Awake () {
        this.Pr_DragState = En_DragState.None;

        this.vrcTimeDragStarted = -1;
        this.vrcTimeDragEnded = -1;

        if (this.TouchInfo != null) {
            this.TouchInfo.Ev_TouchEvents += OnEventTouchUserInfo;
        }
	}

    /// <summary>
    /// Only Began, Moved and Ended are handled. A move uses the TouchUserInfo transform position,
    /// not raw touch coordinates.
    /// </summary>
    private void OnEventTouchUserInfo(TouchUserInfo vrpInfo, TouchPhase vrpPhase) {
        switch (vrpPhase) {
            case TouchPhase.Began:
                this.StartDrag();
                break;

            case TouchPhase.Moved:
                this.MoveDrag(vrpInfo.transform.position);
                break;

            case TouchPhase.Ended:
                this.EndDrag();
                break;
        }
    }

    /// <summary>
    /// The recorded times are not cleared here, so Pr_TimeDrag keeps reporting the last drag until
    /// the next StartDrag.
    /// </summary>
    public void ResetDrag() {
        if (this.TouchInfo != null) {
            TouchInfo.ResetTouch();
        }
        this.Pr_DragState = En_DragState.None;
        this.Pr_DragEverStarted = false;

        if (this.TouchInfo != null) {
            this.TouchInfo.SetTouchEnable(true);
        }
    }

    public void StartDrag() {
        // This is ignored unless the state is None, so after a drag ends, ResetDrag must run
        // before a new drag can start.
        if (this.Pr_DragState != En_DragState.None) {
            return;
        }

        // The start position is taken from the object before any move, and GetDistanceDrag uses it
        // later.
        this.vrcDragStartPosition = this.transform.position;

        this.Pr_DragEverStarted = true;
        this.Pr_DragState = En_DragState.Started;
        this.vrcTimeDragStarted = Time.time;
        this.vrcTimeDragEnded = -1;

        this.InvokeEventDrag();
    }

    public void MoveDrag(Vector3 vrpPosition) {
        // Moves are accepted after a start and before a start event too, which moves the state
        // straight to Draging.
        if (this.Pr_DragState != En_DragState.None && this.Pr_DragState != En_DragState.Started && this.Pr_DragState != En_DragState.Draging) {
            return;
        }

        // Each move is compared with the current position, not with where the object first
        // stopped. A 0.5 step keeps the timer running, a 1.2 step restarts it, and a run of 0.9
        // steps never restarts it.
        if (!CheckPositionIsAlmostSame(vrpPosition)) {
            this.vrcTimeInOnePositionStart = Time.time;
        }

        this.transform.position = vrpPosition;
        this.Pr_DragState = En_DragState.Draging;

        this.InvokeEventDrag();
    }

    private bool CheckPositionIsAlmostSame(Vector3 vrpNewPosition) {
        float vrlDistance = Vector3.Distance(this.transform.position, vrpNewPosition);

        return vrlDistance < 1.0f;
    }

    /// <summary>
    /// Touch is reset and disabled before the state check, so even an ignored end, for example from
    /// Started, still turns touch input off.
    /// </summary>
    public void EndDrag() {
        if (this.TouchInfo != null) {
            this.TouchInfo.ResetTouch();

            this.TouchInfo.SetTouchEnable(false);
        }

        // Ending from None is allowed; the start position then keeps its old value and
        // Pr_DragEverStarted stays false.
        if (this.Pr_DragState != En_DragState.Draging && this.Pr_DragState != En_DragState.None) {
            return;
        }

        this.vrcDragEndPosition = this.transform.position;

        this.vrcTimeDragEnded = Time.time;
        this.vrcTimeInOnePositionEnd = Time.time;

        this.Pr_DragState = En_DragState.Ended;

        this.InvokeEventDrag();
    }

    /// <summary>
    /// This is the straight-line distance between the start and end positions, not the length of
    /// the path, and it is only meaningful once the drag has ended. For example, (0,0,0) to (3,4,0)
    /// gives 5.
    /// </summary>
    public float GetDistanceDrag() {
        return Vector3.Distance(vrcDragStartPosition, vrcDragEndPosition);
    }

    private void InvokeEventDrag() {
        if (Ev_Drag != null) {
            Ev_Drag(this, this.Pr_DragState, this.transform.position);
        }
    }
}
