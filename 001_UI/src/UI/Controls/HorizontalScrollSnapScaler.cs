/*
 * Lays out the pages under ScreensContainer as a horizontal row of fixed-size panels, scales the
 * page nearest the snap point up toward full size, and snaps the scroll to a page once the user
 * lets go or the scroll slows down. DistributePages places and sizes every child and records the
 * page spacing, and SetScrollContainerPosition then points the ScrollRect at the current page.
 * Every Update calls ScalePage, then either eases the container toward LerpTarget or decides
 * whether to snap. Screen changes are also published as a HorizontalScrollSnapScalerScreenChanged
 * event carrying the page index.
 */
using Core.InternalCommunication;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace UI.Controls
{
    using UnityEngine;

    [RequireComponent(typeof(ScrollRect))]
    [AddComponentMenu("Layout/Extensions/Horizontal Scroll Snap")]
    public class HorizontalScrollSnapScaler : ScrollSnapBase, IEndDragHandler
    {
        /// <summary>
        /// Width and height given to every page; the width also sets page spacing and the starting
        /// offset in DistributePages.
        /// </summary>
        public Rect panelDimensions;

        /// <summary>
        /// A page at its snapped position gets the max scale and pages off-centre get the min
        /// scale; ScalePage blends between the two for the current page.
        /// </summary>
        public float minChildScaleY = 0.45f;

        public float maxChildScaleY = 1f;

        public float minChildScaleX = 0.45f;
        public float maxChildScaleX = 1f;

        /// <summary>
        /// Page spacing in whole pixels, set by DistributePages; ScalePage takes the scroll offset
        /// modulo this value to find how far the row is between pages.
        /// </summary>
        private int childWidthWithOffset = 0;
        private int halfChildWidthWthOffset = 0;
        private float scaleDeltaY = 0.0f;
        private float scaleDeltaX = 0.0f;

        private new void Start()
        {
            // Only the horizontal layout is supported, so the base settings are fixed before the
            // first layout pass.
            IsVertical = false;
            ChildAnchorPoint = new Vector2(0.5f, 0.5f);
            _currentPage = StartingScreen;

            UpdateLayout();

            scaleDeltaY = minChildScaleY - maxChildScaleY;
            scaleDeltaX = minChildScaleX - maxChildScaleX;
        }

        private void Update()
        {
            // Scaling runs every frame before any early return, so page sizes follow the container
            // even while it is still.
            ScalePage(ScreensContainer.localPosition);
            if (!Lerp && ScrollRect.velocity == Vector2.zero)
            {
                // A row that has stopped between two pages with no pointer down is pulled onto the
                // nearest page.
                if (!Settled && !PointerDown && !IsRectSettledOnaPage(ScreensContainer.localPosition))
                {
                    ScrollToClosestElement();
                }
                return;
            }
            if (Lerp)
            {
                // Moves a fixed fraction of the remaining distance each frame, so the motion slows
                // near the target; within 5 units it jumps exactly onto LerpTarget and ends the
                // screen change.
                ScreensContainer.localPosition = Vector3.Lerp(ScreensContainer.localPosition, LerpTarget, TransitionSpeed * Time.deltaTime);
                if (Vector3.Distance(ScreensContainer.localPosition, LerpTarget) < 5)
                {
                    ScrollRect.velocity = Vector3.zero;
                    ScreensContainer.localPosition = LerpTarget;
                    Lerp = false;
                    EndScreenChange();
                }
            }

            //update current page
            CurrentPage = GetPageforPosition(ScreensContainer.localPosition);

            if (!PointerDown)
            {
                if ((ScrollRect.velocity.x > 0.01 || ScrollRect.velocity.x < 0.01))
                {
                    // Only a row that is still moving, but slower than SwipeVelocityThreshold, is
                    // snapped here; within 6 units of LerpTarget the fast snap is used.
                    if (IsRectMovingSlowerThanThreshold(0.0f))
                    {
                        if (Vector3.Distance(ScreensContainer.localPosition, LerpTarget) < 6)
                        {
                            ScrollToClosestElementFast();
                        }
                        else
                        {
                            ScrollToClosestElement();
                        }
                    }
                }
            }
        }

        public void SetNextElement(bool withEvent = false)
        {
            // Wraps past the last page: with 4 screens and page 3 current, the next screen is 0.
            if (_currentPage >= Screens - 1)
                StartingScreen = 0;
            else
                StartingScreen = _currentPage + 1;
            GoToScreen(StartingScreen, withEvent);
        }

        public void SetFirstElement(bool withEvent = false)
        {
            StartingScreen = 0;
            GoToScreen(StartingScreen, withEvent);
        }

        internal override void ScreenChange()
        {
            base.ScreenChange();
            // Sent after the base handling, carrying the page index held at that moment.
            CoreGameEventsManager.Publish(this, new HorizontalScrollSnapScalerScreenChanged(_currentPage));
        }

        private bool IsRectMovingSlowerThanThreshold(float startingSpeed)
        {
            // With startingSpeed 0 this is true when the x velocity is non-zero and its size is
            // below SwipeVelocityThreshold; exactly zero gives false.
            return (ScrollRect.velocity.x > startingSpeed && ScrollRect.velocity.x < SwipeVelocityThreshold) ||
                   (ScrollRect.velocity.x < startingSpeed && ScrollRect.velocity.x > -SwipeVelocityThreshold);
        }
        private void DistributePages()
        {
            Screens = ScreensContainer.childCount;

            ScrollRect.horizontalNormalizedPosition = 0;
            var previousElementX = 0f;

            float childPosX = 0;

            // A PageStep of 0 is treated as 3; with a panel width of 200 and PageStep 0, pages are
            // 600 pixels apart.
            var childSize = ChildSize = (int)panelDimensions.width * (PageStep == 0 ? 3 : PageStep);

            childWidthWithOffset = (int)Mathf.Round(childSize);
            halfChildWidthWthOffset = childWidthWithOffset / 2;
            //Calculate required space

            int? _startIndex = null, _endIndex = null;

            var counter = ScreensContainer.transform.childCount;

            if (_startIndex != null && _endIndex != null)
            {
                counter = 2;
            }

            // Centres the row on the container: with 3 children and width 200 the offset is -200,
            // so the children land at -200, 400 and 1000 when spaced 600 apart.
            float startOffset = -panelDimensions.width / 2 * (counter - 1);

            for (int i = 0; i < counter; i++)
            {
                RectTransform rt = (ScreensContainer.transform.GetChild(i)).gameObject.GetComponent(typeof(RectTransform)) as RectTransform;

                childPosX = startOffset + (int)(i * childSize);

                rt.sizeDelta = new Vector2(panelDimensions.width, panelDimensions.height);

                rt.anchoredPosition = new Vector2(childPosX, 0f);

                rt.pivot = ChildAnchorPoint;
                // Children are centred horizontally and stretched vertically, with the vertical
                // offsets then zeroed so each page fills the container height.
                rt.anchorMin = new Vector2(0.5f, 0f);
                rt.anchorMax = new Vector2(0.5f, 1f);

                rt.offsetMin = new Vector2(rt.offsetMin.x, 0);
                rt.offsetMax = new Vector2(rt.offsetMax.x, 0);

                // Every page starts at the minimum scale; ScalePage enlarges the current one on
                // the next Update.
                rt.localScale = new Vector3(minChildScaleX, minChildScaleY, rt.localScale.z);
            }

            // The container's right edge is the last child's position minus the starting offset,
            // for example 1000 + 200 = 1200.
            previousElementX = childPosX + startOffset * -1;

            ((RectTransform)ScreensContainer.GetComponent(typeof(RectTransform))).offsetMax = new Vector2(previousElementX, 0);
        }

        /// <summary>
        /// Add a new child to this Multi Screen Layout 
        /// </summary>
        /// <param name="GO">Object being added.</param>
        public void AddChild(GameObject GO)
        {
            AddChild(GO, false);
        }

        /// <summary>
        /// Add a new child to this Multi Screen Layout 
        /// </summary>
        /// <param name="GO">Object being added.</param>
        /// <param name="WorldPositionStays">If true, the parent-relative position, scale and rotation are modified such that the object keeps the same world space position, rotation and scale as before.</param>
        public void AddChild(GameObject GO, bool WorldPositionStays)
        {
            // The normalized position is reset before the new child changes the layout, and
            // SetScrollContainerPosition restores it to the current page afterwards.
            ScrollRect.horizontalNormalizedPosition = 0;

            GO.transform.SetParent(ScreensContainer, WorldPositionStays);
            DistributePages();

            if (MaskArea)
            {
                UpdateVisible();
            }

            SetScrollContainerPosition();
        }



        /// <summary>
        /// Remove a Screen/Child by its index 
        /// <para>This will cause the Horizontal layout to refocus on the current screen </para>
        /// </summary>
        /// <param name="index">The index of the child to be removed</param>
        /// <param name="ChildRemoved">The GameObject that has been removed</param>
        public void RemoveChild(int index, out GameObject ChildRemoved)
        {
            ChildRemoved = null;
            // An out-of-range index leaves the layout untouched and returns a null child.
            if (index < 0 || index >= ScreensContainer.childCount)
                return;

            ScrollRect.horizontalNormalizedPosition = 0;

            var t = ScreensContainer.transform.GetChild(index);

            t.SetParent(null);

            ChildRemoved = t.gameObject;

            DistributePages();

            //mask
            if (MaskArea)
            {
                UpdateVisible();
            }
            //update current page
            if (_currentPage > Screens - 1)
                CurrentPage = Screens - 1;

            SetScrollContainerPosition();
        }

        /// <summary>
        /// Removes all children deom the Horizontal Layout
        /// </summary>
        /// <param name="ChildrenRemoved">Array of all removed children</param>
        public void RemoveAllChildren(out GameObject[] ChildrenRemoved)
        {
            var amount = ScreensContainer.childCount;
            ChildrenRemoved = new GameObject[amount];
            // Children are detached from the end, so each slot of the returned array keeps the
            // index the child had.
            for (int i = amount - 1; i >= 0; i--)
            {
                ChildrenRemoved[i] = ScreensContainer.GetChild(i).gameObject;
                ChildrenRemoved[i].transform.SetParent(null);
            }

            ScrollRect.horizontalNormalizedPosition = 0;
            CurrentPage = 0;

            InitialiseChildObjectsFromScene();

            DistributePages();

            //mask
            if (MaskArea)
            {
                UpdateVisible();
            }
        }

        private void SetScrollContainerPosition()
        {
            ScrollStartPosition = ScreensContainer.localPosition.x;
            // Maps the current page to a 0..1 position: page 2 of 5 screens gives 2 / 4 = 0.5;
            // with one screen or none the position is 0, which avoids dividing by zero.
            ScrollRect.horizontalNormalizedPosition = Screens > 1 ? (float)_currentPage / (float)(Screens - 1) : 0f;
        }

        /// <summary>
        /// Redistrubutes the layout of the Screens/Children
        /// Called on start and when the dimensions change.
        /// </summary>
        public void UpdateLayout()
        {
            // Cancels any running ease so it does not pull the container toward a target from the
            // old layout.
            Lerp = false;
            DistributePages();

            //mask

            if (MaskArea)
            {
                UpdateVisible();
            }

            SetScrollContainerPosition();
            ChangeBulletsInfo(_currentPage);
        }

        private void OnRectTransformDimensionsChange()
        {
            // Skipped while ChildAnchorPoint is zero; Start sets it to the centre point, so later
            // size changes redo the layout.
            if (ChildAnchorPoint != Vector2.zero)
            {
                UpdateLayout();
            }
        }

        private void ScalePage(Vector3 currPosition)
        {
            CurrentPage = GetPageforPosition(currPosition);

            // Neighbours of the current page are reset to the minimum scale so a page that scrolls
            // out of the centre does not keep a larger size.
            if (CurrentPage > 0)
            {
                SetScaleOnPage(CurrentPage - 1, minChildScaleX, minChildScaleY);
            }
            if (CurrentPage < ScreensContainer.childCount - 1)
            {
                SetScaleOnPage(CurrentPage + 1, minChildScaleX, minChildScaleY);
            }

            // Distance into the current page step: with a spacing of 600 and an offset of 150 the
            // current page is halfway between full and minimum scale (0.725 with the default
            // scales), and an offset of 450 gives the same result from the other side.
            var targetPosDelta = Mathf.Abs((currPosition.x - ScrollStartPosition) % childWidthWithOffset);

            if (targetPosDelta < halfChildWidthWthOffset)
            {
                var scaleValueX = Mathf.Lerp(maxChildScaleX, minChildScaleX, targetPosDelta / halfChildWidthWthOffset);
                var scaleValueY = Mathf.Lerp(maxChildScaleY, minChildScaleY, targetPosDelta / halfChildWidthWthOffset);
                SetScaleOnPage(CurrentPage, scaleValueX, scaleValueY);
            }
            else
            {
                var scaleValueX = Mathf.Lerp(maxChildScaleX, minChildScaleX, (childWidthWithOffset - targetPosDelta) / halfChildWidthWthOffset);
                var scaleValueY = Mathf.Lerp(maxChildScaleY, minChildScaleY, (childWidthWithOffset - targetPosDelta) / halfChildWidthWthOffset);
                SetScaleOnPage(CurrentPage, scaleValueX, scaleValueY);
            }
        }

        private void SetScaleOnPage(int index, float scaleX, float scaleY)
        {
            // An exception from an index with no child is caught and ignored, leaving every scale
            // as it was.
            try
            {
                var rt = (ScreensContainer.transform.GetChild(index)).gameObject.GetComponent(typeof(RectTransform)) as RectTransform;
                var sizeDelta = rt.localScale;

                sizeDelta.x = scaleX;
                sizeDelta.y = scaleY;

                rt.localScale = sizeDelta;
            }
            catch { }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            PointerDown = false;

            // With fast swipe off nothing happens here and Update does the snapping; a release
            // faster than FastSwipeThreshold moves one page, a slower one snaps to the closest
            // page.
            if (ScrollRect.horizontal && UseFastSwipe) //if fast swipe is on
            {
                if ((ScrollRect.velocity.x > 0 && ScrollRect.velocity.x > FastSwipeThreshold) ||
                    (ScrollRect.velocity.x < 0 && ScrollRect.velocity.x < -FastSwipeThreshold))
                {
                    ScrollRect.velocity = Vector3.zero;
                    // A container that has moved left of where the drag started goes to the next
                    // screen, otherwise to the previous one.
                    if (StartPosition.x - ScreensContainer.localPosition.x > 0)
                    {

                        NextScreen();
                    }
                    else
                    {
                        PreviousScreen();
                    }
                }
                else
                {
                    ScrollToClosestElement();
                }
            }
        }
    }
}
