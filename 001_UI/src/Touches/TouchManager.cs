/*
 * Assigns finger touches to TouchUserInfo targets. Each frame, unless the game is paused, every
 * touch that has just begun is cast into the scene, and each matching target that holds no touch
 * yet receives a copy of it, so the first finger to reach a target keeps it. Nothing in this class
 * clears a target's Touch.
 */
using ClientNetworkLayer.Logic;
using Core;
using Core.Attributes;
using Core.DI;
using Legacy.TeamsAndContenders;
using Rules;
using UnityEngine;

namespace Touches
{
    public class TouchManager : CoreBehaviour
    {

        [SerializeField]
        private Camera _mainCamera;
        [SerializeField]
        private LayerMask _layerMask;
        [CoreInject]
        private GameRules _gameRules;

        private OutgoingClientRequestsQueue _outgoingNetworkRequestsQueue;

        // Use this for initialization
        void Start()
        {


        }

        private void Update()
        {
            if (_gameRules.IsPaused)
            {
                return;
            }

            // Only the Began phase is handled; moved, stationary or ended touches are ignored
            // here.
            for (int i = 0; i < Input.touchCount; i++)
            {
                var t = Input.GetTouch(i);
                if (t.phase == UnityEngine.TouchPhase.Began)
                {
                    // The method reads the touch it receives by ref and does not change it.
                    GetTouchesCollider(ref t);
                }
            }
        }

        Vector3 Revert(Vector3 v)
        {
            return new Vector3(-1 * v.x, -1 * v.y, -1 * v.z);
        }

        void GetTouchesCollider(ref Touch touch)
        {
            Ray mouseRay = _mainCamera.ScreenPointToRay(touch.position);

            // Starts from the camera origin as is and casts straight down, as MouseManager does.
            var hits = Physics.RaycastAll(mouseRay.origin, Vector3.down, 300f, _layerMask, QueryTriggerInteraction.Collide);
            if (hits != null && hits.Length > 0)
            {
                foreach (var raycastHit in hits)
                {
                    var touchUserInfo = raycastHit.collider.GetComponent<TouchUserInfo>();
                    // Unlike MouseManager, duplicates are not filtered out, but the null check
                    // below means a second hit on the same target changes nothing.
                    if (touchUserInfo != null && touchUserInfo.IsTouchForCorrectUser)
                    {
                        // A target already holding a touch keeps it, so a second finger on the
                        // same target is ignored.
                        if (touchUserInfo.Touch == null)
                        {
                            touchUserInfo.Touch = touch;
                        }
                    }
                }

            }

        }
    }
}
