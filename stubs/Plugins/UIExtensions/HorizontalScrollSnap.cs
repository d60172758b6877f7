// Stands in for Unity UI Extensions' HorizontalScrollSnap (UnityEngine.UI.Extensions): lays the pages out side by side,
// one panel width (times PageStep) apart, and each frame moves the container toward the page it goes to.
using UnityEngine.EventSystems;

namespace UnityEngine.UI.Extensions
{
	public class HorizontalScrollSnap : ScrollSnapBase, IEndDragHandler
	{
		private new void Start()
		{
			IsVertical = false;
			ChildAnchorPoint = new Vector2(0, 0.5f);
			_currentPage = StartingScreen;
			DistributePages();
			if (MaskArea)
				UpdateVisible();
			ScreensContainer.localPosition = GetPositionforPage(_currentPage);
			ChangeBulletsInfo(_currentPage);
		}

		private void Update()
		{
			if (!_lerp)
				return;
			ScreensContainer.localPosition = Vector3.Lerp(ScreensContainer.localPosition, _lerpTarget, TransitionSpeed * Time.deltaTime);
			if (Vector3.Distance(ScreensContainer.localPosition, _lerpTarget) < 0.1f)
			{
				ScreensContainer.localPosition = _lerpTarget;
				_lerp = false;
				EndScreenChange();
			}
		}

		private void DistributePages()
		{
			InitialiseChildObjectsFromScene();
			var l_panelWidth = ((RectTransform)transform).rect.width;
			ChildSize = l_panelWidth * (PageStep == 0 ? 1 : PageStep);
			ScrollStartPosition = 0f;
			for (var i = 0; i < ScreensContainer.childCount; i++)
			{
				var l_page = (RectTransform)ScreensContainer.GetChild(i);
				l_page.pivot = ChildAnchorPoint;
				l_page.anchoredPosition = new Vector2(i * ChildSize, 0f);
			}
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			PointerDown = false;
			if (UseFastSwipe && Mathf.Abs(ScrollRect.velocity.x) > FastSwipeThreshold)
			{
				ScrollRect.velocity = Vector2.zero;
				if (StartPosition.x - ScreensContainer.localPosition.x > 0)
					NextScreen();
				else
					PreviousScreen();
				return;
			}
			ScrollToClosestElement();
		}
	}
}
