// Stands in for Unity UI Extensions' ScrollSnapBase (UnityEngine.UI.Extensions): pages are the children of the scroll
// rect's content (ScreensContainer), one ChildSize apart; going to a page sets a lerp target that the derived snap's
// Update moves the container to, and EndScreenChange then raises OnSelectionPageChangedEvent.
// Compiled into Assembly-CSharp (see 001_UI/Assembly-CSharp.csproj), as the library's sources are in Unity, because
// the game's UI.Controls.HorizontalScrollSnapScaler overrides its internal ScreenChange.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI.Extensions
{
	public class ScrollSnapBase : MonoBehaviour, IBeginDragHandler, IDragHandler
	{
		[Serializable]
		public class SelectionPageChangedEvent : UnityEvent<int>
		{
		}

		/// <summary>The page shown first (0 based).</summary>
		public int StartingScreen;
		/// <summary>The distance between pages, in panel widths.</summary>
		public float PageStep = 1;
		/// <summary>Toggles, one a page, that show the current page.</summary>
		public GameObject Pagination;
		/// <summary>When set, only the pages inside this area are active.</summary>
		public RectTransform MaskArea;
		public float TransitionSpeed = 7.5f;
		public bool UseFastSwipe;
		public int FastSwipeThreshold = 100;
		public int SwipeVelocityThreshold = 200;
		public SelectionPageChangedEvent OnSelectionPageChangedEvent = new SelectionPageChangedEvent();

		internal int _currentPage;
		internal bool _lerp;
		internal Vector3 _lerpTarget;

		protected RectTransform ScreensContainer;
		protected ScrollRect ScrollRect;
		protected bool IsVertical;
		protected Vector2 ChildAnchorPoint;
		protected int Screens = 1;
		protected float ChildSize;
		protected float ScrollStartPosition;
		protected bool Settled = true;
		protected bool PointerDown;
		protected Vector3 StartPosition;

		public bool Lerp
		{
			get { return _lerp; }
			set { _lerp = value; }
		}

		public Vector3 LerpTarget
		{
			get { return _lerpTarget; }
			set { _lerpTarget = value; }
		}

		/// <summary>Setting it to another page counts as a page change (ScreenChange) and moves the page marks.</summary>
		public int CurrentPage
		{
			get { return _currentPage; }
			internal set
			{
				if (value == _currentPage || value < 0 || value >= Screens)
					return;
				_currentPage = value;
				ScreenChange();
				ChangeBulletsInfo(_currentPage);
			}
		}

		protected void Awake()
		{
			ScrollRect = GetComponent<ScrollRect>();
			ScreensContainer = ScrollRect.content;
			InitialiseChildObjectsFromScene();
		}

		protected void Start()
		{
			_currentPage = StartingScreen;
		}

		internal void InitialiseChildObjectsFromScene()
		{
			Screens = ScreensContainer.childCount;
		}

		/// <summary>Moves to the page; withEvent also announces the change at once (ScreenChange).</summary>
		public void GoToScreen(int screenIndex, bool withEvent = false)
		{
			if (screenIndex < 0 || screenIndex >= Screens)
				return;
			_lerp = true;
			_currentPage = screenIndex;
			_lerpTarget = GetPositionforPage(screenIndex);
			ChangeBulletsInfo(_currentPage);
			if (withEvent)
				ScreenChange();
		}

		public void NextScreen()
		{
			if (_currentPage < Screens - 1)
				GoToScreen(_currentPage + 1, true);
		}

		public void PreviousScreen()
		{
			if (_currentPage > 0)
				GoToScreen(_currentPage - 1, true);
		}

		/// <summary>The page whose place is nearest to the container position.</summary>
		internal int GetPageforPosition(Vector3 position)
		{
			if (ChildSize <= 0f)
				return _currentPage;
			var l_offset = ScrollStartPosition - (IsVertical ? -position.y : position.x);
			return Mathf.Clamp(Mathf.RoundToInt(l_offset / ChildSize), 0, Math.Max(0, Screens - 1));
		}

		internal Vector3 GetPositionforPage(int page)
		{
			var l_position = ScreensContainer.localPosition;
			if (IsVertical)
				l_position.y = -(ScrollStartPosition - page * ChildSize);
			else
				l_position.x = ScrollStartPosition - page * ChildSize;
			return l_position;
		}

		internal bool IsRectSettledOnaPage(Vector3 position)
		{
			var l_place = GetPositionforPage(GetPageforPosition(position));
			return Mathf.Abs(IsVertical ? l_place.y - position.y : l_place.x - position.x) < 0.5f;
		}

		/// <summary>Lerps to the nearest page.</summary>
		internal void ScrollToClosestElement()
		{
			_lerp = true;
			_currentPage = GetPageforPosition(ScreensContainer.localPosition);
			_lerpTarget = GetPositionforPage(_currentPage);
			ScreenChange();
			ChangeBulletsInfo(_currentPage);
		}

		/// <summary>Jumps to the nearest page at once and ends the change.</summary>
		internal void ScrollToClosestElementFast()
		{
			_lerp = false;
			_currentPage = GetPageforPosition(ScreensContainer.localPosition);
			_lerpTarget = GetPositionforPage(_currentPage);
			ScreensContainer.localPosition = _lerpTarget;
			ChangeBulletsInfo(_currentPage);
			EndScreenChange();
		}

		/// <summary>A page change begins.</summary>
		internal virtual void ScreenChange()
		{
			Settled = false;
		}

		/// <summary>The container has reached its page.</summary>
		internal void EndScreenChange()
		{
			Settled = true;
			if (MaskArea)
				UpdateVisible();
			OnSelectionPageChangedEvent.Invoke(_currentPage);
		}

		/// <summary>Only the pages that fit in the mask area around the current one stay active.</summary>
		internal void UpdateVisible()
		{
			var l_reach = ChildSize > 0f ? Mathf.CeilToInt((IsVertical ? MaskArea.rect.height : MaskArea.rect.width) / ChildSize / 2f) : Screens;
			for (var i = 0; i < ScreensContainer.childCount; i++)
				ScreensContainer.GetChild(i).gameObject.SetActive(Math.Abs(i - _currentPage) <= l_reach);
		}

		/// <summary>Turns on the page mark (a Toggle under Pagination) of the page.</summary>
		internal void ChangeBulletsInfo(int targetScreen)
		{
			if (!Pagination)
				return;
			for (var i = 0; i < Pagination.transform.childCount; i++)
			{
				var l_toggle = Pagination.transform.GetChild(i).GetComponent<Toggle>();
				if (l_toggle != null)
					l_toggle.isOn = i == targetScreen;
			}
		}

		public void OnBeginDrag(PointerEventData eventData)
		{
			PointerDown = true;
			Settled = false;
			_lerp = false;
			StartPosition = ScreensContainer.localPosition;
		}

		public void OnDrag(PointerEventData eventData)
		{
			_lerp = false;
		}
	}
}
