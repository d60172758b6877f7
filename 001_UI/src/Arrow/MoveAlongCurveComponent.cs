/*
 * Animates an arrow sprite with a trail along a four-point Bezier curve between two field
 * positions. SetArrow colours the renderers, builds the curve points and starts the lerp. Update
 * drives the lerp each frame. Its callback moves the object to the curve point for the current
 * time and turns the sprite to face the camera, aligned with the curve's direction.
 */
using CommonNetworkLayer.Types;
using Legacy.TeamsAndContenders;
using UnityEngine;
using Arrow;

namespace Arrow
{
    public class MoveAlongCurveComponent : MonoBehaviour
    {
        [SerializeField] private TrailRenderer _trailRenderer;
        [SerializeField] private SpriteRenderer _spriteRenderer;
        private Transform _cameraMainTransform;
        
        [SerializeField, Range(0, 5f)] private float _duration = 0.5f;
        [SerializeField] private BezierCurve _curve;
        private Transform _transform;
        private LerpUtils.LerpScript _lerpScript;

        private void Awake()
        {
            _transform = transform;
            // Camera.main is read only once, so a camera that is swapped in later is not followed.
            _cameraMainTransform = Camera.main.transform;
            _lerpScript = new LerpUtils.LerpScript(true, false, OnLerpValueChanged);
        }

        public void ClearLineRenderer()
        {
            _trailRenderer.Clear();
        }

        private void Update()
        {
            _lerpScript.OnUpdateFunctionCalled();
        }

        private void OnLerpValueChanged(LerpUtils.LerpScript lerpScript, bool forward, float time)
        {
            _transform.localPosition = _curve.GetPoint(time);
            // Looking at a point one unit along the camera's forward gives the sprite the camera's
            // facing. Passing the curve direction as the up vector points the arrow along its
            // path.
            _spriteRenderer.transform.LookAt(_transform.position + _cameraMainTransform.rotation * Vector3.forward,
                _curve.GetDirection(time));
        }

        public void SetArrow(Vector3 startPosition, Vector3 endPosition, Color color, ArrowDrawType drawType,
            bool isUpTeam)
        {
            // From the same base colour, the trail gets 0.75 alpha and the sprite 0.5.
            color.a = 0.75f;
            _trailRenderer.startColor = color;
            _trailRenderer.endColor = color;
            color.a = 0.5f;
            _spriteRenderer.color = color;

            var points = new Vector3[4];

            var dirVector = endPosition - startPosition;
            var length = dirVector.magnitude;
            var dir = dirVector.normalized;

            var heightDirection = Vector3.zero;

            points[0] = startPosition;
            // The end point is pulled back 0.5 toward the start, but length keeps the original
            // distance. So the inner points sit at thirds of the unshortened span: for a length of
            // 6 they lie 2 and 4 along dir.
            endPosition = endPosition.MoveVectorInDirection(dir * -1, 0.5f);
            points[points.Length - 1] = endPosition;

            switch (drawType)
            {
                case ArrowDrawType.ToBottom:
                    heightDirection = Vector3.back;
                    break;
                case ArrowDrawType.ToTop:
                    heightDirection = Vector3.forward;
                    break;
                case ArrowDrawType.ToLeft:
                    heightDirection = Vector3.left;
                    break;
                case ArrowDrawType.ToRight:
                    heightDirection = Vector3.right;
                    break;
            }

            // Each inner point is pushed 2 along heightDirection, which stays Vector3.zero for any
            // other draw type, and is kept at the start height. Its z is then clamped to stay at
            // least 0.05 on the team's side of z 0, so an up-team point at z -1 becomes 0.05.
            for (var i = 1; i < points.Length - 1; i++)
            {
                var pos = startPosition.MoveVectorInDirection(dir, length / (points.Length - 1) * i);
                pos = pos.MoveVectorInDirection(heightDirection, 2f);
                pos.y = startPosition.y;

                if (isUpTeam)
                {
                    pos.z = Mathf.Max(0.05f, pos.z);
                }
                else
                {
                    pos.z = Mathf.Min(-0.05f, pos.z);
                }

                points[i] = pos;
            }

            _curve.points = points;

            _transform.position = startPosition;
            _lerpScript.StartLerp(_duration);
        }
    }
}
