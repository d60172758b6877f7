/*
 * Turns touch events from a TouchUserInfo into a drag state machine on this object. The state goes
 * from None to Started on touch begin, to Dragging while the object follows the touch, and to
 * Ended on release. Each transition raises DragEvent with the object's position, and
 * GetDistanceDrag measures from where the drag started to where it ended. ResetDrag returns to
 * None and re-enables touch, which EndDrag turns off.
 */
using UnityEngine;

namespace Legacy.TeamsAndContenders
{
	public class Drag : MonoBehaviour
	{
		public delegate void OnDrag(Drag drag, DragState state, Vector3 worldPosition);

		[SerializeField]
		private TouchUserInfo _touchInfo;

		[SerializeField]
		private bool _isMultiplayer;

		private Vector3 _dragEndPosition;

		public DragState DragState { get; private set; }

		public bool DragEverStarted { get; private set; }

		public Vector3 DragStartPosition { get; private set; }

		public event OnDrag DragEvent;

		private void Awake()
		{
			DragState = DragState.None;
			if (_touchInfo != null)
			{
				_touchInfo.TouchEvent += OnEventTouchUserInfo;
			}
		}

		private void OnEventTouchUserInfo(TouchUserInfo info, TouchPhase phase)
		{
			// Guards against events arriving after Unity has destroyed this component.
			if (this == null)
			{
				return;
			}
			switch (phase)
			{
			case TouchPhase.Began:
				StartDrag();
				break;
			case TouchPhase.Moved:
				// The object moves to the touch info's transform position.
				MoveDrag(info.transform.position);
				break;
			case TouchPhase.Ended:
				EndDrag();
				break;
			}
		}

		public void ResetDrag()
		{
			if (_touchInfo != null)
			{
				_touchInfo.ResetTouch();
			}
			DragState = DragState.None;
			DragEverStarted = false;
			if (_touchInfo != null)
			{
				_touchInfo.SetTouchEnable(true);
			}
		}

		public void StartDrag()
		{
			// Only starts from None, so repeated Began events keep the first start position.
			if (DragState == DragState.None)
			{
				DragStartPosition = base.transform.position;
				DragEverStarted = true;
				DragState = DragState.Started;
				InvokeEventDrag();
			}
		}

		public void MoveDrag(Vector3 position)
		{
			// Moving from Started or Dragging moves the object. A move with no Began
			// starts dragging directly.
			if (DragState == DragState.None || DragState == DragState.Started || DragState == DragState.Dragging)
			{
				base.transform.position = position;
				DragState = DragState.Dragging;
				InvokeEventDrag();
			}
		}

		public void EndDrag()
		{
			if (_touchInfo != null)
			{
				_touchInfo.ResetTouch();
				_touchInfo.SetTouchEnable(false);
			}
			// A touch that began but never moved stays Started here and raises no event, though
			// touch is still disabled.
			if (DragState == DragState.Dragging || DragState == DragState.None)
			{
				_dragEndPosition = base.transform.position;
				DragState = DragState.Ended;
				InvokeEventDrag();
			}
		}

		public float GetDistanceDrag()
		{
			// Uses the last recorded start and end positions; ResetDrag clears neither of them.
			return Vector3.Distance(DragStartPosition, _dragEndPosition);
		}

		private void InvokeEventDrag()
		{
			this.DragEvent?.Invoke(this, DragState, base.transform.position);
		}
	}
}
