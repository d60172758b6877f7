namespace UI.Effects
{
	using System.Collections.Generic;
	using Core;
	using Core.Attributes;
	using Legacy.TeamsAndContenders;
	using UnityEngine;
	using UnityEngine.UI;

	/// <summary>
	/// Particle drag manager.
	/// </summary>
	public class ParticleDragManager : CoreBehaviour
	{
		/// <summary>
		/// Indexed by product id minus one from EffectPreviewSceneManager.
		/// </summary>
		public List<TrailShadowEffect> Effects;

		[SerializeField]
		private GameObject _bottomBoundaryObject;

		[SerializeField]
		private GameObject _topBoundaryObject;

		[SerializeField]
		private Text _userInfo;

		[SerializeField]
		private Camera _cameraMain;

		private Vector3 _screenPoint;
		private Vector3 _offset;
		/// <summary>
		/// Set on mouse up and cleared in LateUpdate, which then moves the marker away.
		/// </summary>
		private bool _mouseIsUp;
		/// <summary>
		/// Set on press so the first drag inside the bounds starts the effects once.
		/// </summary>
		private bool _mouseIsDown;

		private string _currentCollider;

		#region CachedComponents (Autoassigned by accessors)
		[Get]
		private Transform _transform;
		#endregion
		#region Public
		/// <summary>
		/// Update this instance.
		/// </summary>
		void Update()
		{
			if (this.Effects == null)
			{
				return;
			}

			// Update every effect manager.
			var effects = this.Effects.FindAll(x => x.IsActive);
			foreach (var effect in effects)
			{
				effect.TrailShadowManager.OnPositionChanged(this.transform.position);
			}
		}

		/// <summary>
		/// Moves particle off screen if mouse is up. LateUpdate is called after Update and OnMouseUp methods
		/// This way we make sure that we didn't touch effect after mouse is released.
		/// </summary>
		private void LateUpdate()
		{
			if (this._mouseIsUp == false)
			{
				return;
			}

			// If mouse is up, now we can move particle off screen
			this._mouseIsUp = false;
			// Parks the marker at x = -100, left of the visible area, until the next press.
			this._transform.position = new Vector3(-100, 0, 0);
		}

		/// <summary>
		/// Raises the mouse down event.
		/// </summary>
		void OnMouseDown()
		{
			// Depth of the marker from the camera, reused so dragging keeps it in the same plane.
			this._screenPoint = this._cameraMain.WorldToScreenPoint(gameObject.transform.position);

			// Offset keeps the grab point under the finger instead of snapping the marker's centre
			// to it.
			this._offset = gameObject.transform.position - this._cameraMain.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, this._screenPoint.z));

			// Runs the drag logic immediately so a tap without movement still positions the
			// marker.
			this.OnMouseDrag();

			this._mouseIsDown = true;
		}

		/// <summary>
		/// Raises the mouse up event.
		/// </summary>
		void OnMouseUp()
		{
			this._userInfo.gameObject.SetActive(true);
			if (this.Effects == null)
			{
				return;
			}
			// Check which effect manager is active at moment.
			var effects = this.Effects.FindAll(x => x.IsActive);
			// The flag is set only when Effects exists, so with no list the marker stays where it
			// was released.
			this._mouseIsUp = true;
			foreach (var effect in effects)
			{
				effect.TrailShadowManager.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Raises the mouse drag event.
		/// </summary>
		void OnMouseDrag()
		{
			Vector3 curPosition = new Vector3(
				Input.mousePosition.x, 
				Input.mousePosition.y, 
				this._screenPoint.z) + this._offset;
			
			// Lower edge of the top boundary, assuming its pivot is centred; the marker cannot go
			// above it.
			var topPosition = this._topBoundaryObject.transform.position.y - 
				(this._topBoundaryObject.transform as RectTransform).rect.height / 2;
			var bottomPosition = this._bottomBoundaryObject.transform.position.y + 
				(this._bottomBoundaryObject.transform as RectTransform).rect.height / 2;
			var isCollider = false;

			// check for limits in the screen
			if (curPosition.x < 0)
			{
				curPosition.x = 0;
				// isCollider marks a clamped position; effects are not started while the pointer
				// is outside the bounds.
				isCollider = true;
			}
			else if (curPosition.x > Screen.width)
			{
				curPosition.x = Screen.width;
				isCollider = true;
			}

			if (curPosition.y > topPosition)
			{
				curPosition.y = topPosition;
				isCollider = true;
			}
			else if (curPosition.y < bottomPosition)
			{
				curPosition.y = bottomPosition;
				isCollider = true;
			}

			// Starts the effects only once per press, on the first drag position inside the
			// bounds.
			if (this._mouseIsDown && isCollider == false)
			{
				this._userInfo.gameObject.SetActive(false);
				this._mouseIsDown = false;
				if (this.Effects != null)
				{
					// Check which effect manager is active at moment.
					var effects = this.Effects.FindAll(x => x.IsActive);
					foreach (var effect in effects)
					{
						effect.TrailShadowManager.WakeUp();
						effect.TrailShadowManager.Play();
					}
				}
			}

			Vector3 curPosition2 = this._cameraMain.ScreenToWorldPoint(curPosition);
			this._transform.position = curPosition2;
		}
		#endregion
	}
}
