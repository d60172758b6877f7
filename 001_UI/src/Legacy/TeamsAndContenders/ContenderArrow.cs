/*
 * Forwards arrow drawing to a curve component, and on Destroy clears its line renderer before
 * handing this arrow back to PlayerArrowPool.
 */
using Arrow;
using UnityEngine;

namespace Legacy.TeamsAndContenders
{
    public class ContenderArrow : MonoBehaviour
    {
        [SerializeField] private MoveAlongCurveComponent _moveScript;

        public void SetArrow(Vector3 startPosition, Vector3 endPosition, Color color, ArrowDrawType drawType,
            bool isTeamUp)
        {
            _moveScript.SetArrow(startPosition, endPosition, color, drawType, isTeamUp);
        }

        public void Destroy()
        {
            _moveScript.ClearLineRenderer();
            PlayerArrowPool.Instance.ReturnArrow(this);
        }
    }
}
