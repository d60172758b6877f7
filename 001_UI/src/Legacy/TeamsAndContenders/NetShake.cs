/*
 * Deforms the net material. Shake sets a clamped hit point and side and then tweens both back to
 * rest over two seconds, while Update copies the current values into the material's shader
 * properties every frame.
 */
using UnityEngine;

namespace Legacy.TeamsAndContenders
{
    public class NetShake : MonoBehaviour
    {
        [SerializeField] private Material _materialNet;
        private float _deformPoint = 0.5f;
        private float _deformSide;

        public float DeformPoint
        {
            get => _deformPoint;
            set => _deformPoint = value;
        }

        public float DeformSide
        {
            get => _deformSide;
            set => _deformSide = value;
        }

        private void Update()
        {
            if (_materialNet != null)
            {
                _materialNet.SetFloat("_Deform", _deformSide);
                _materialNet.SetFloat("_DeformCenter", _deformPoint);
            }
        }

        public void Shake(float point, float side)
        {
            _deformPoint = Mathf.Clamp(point, 0.1f, 0.9f);
            _deformSide = Mathf.Clamp(side, -3, 3);
            
            // Stopping earlier tweens first lets a new hit restart the return. The tweens set
            // DeformPoint and DeformSide by name, so those properties must keep these names.
            Go.killAllTweensWithTarget(this);
            Go.to(this, 2, new GoTweenConfig().floatProp("DeformPoint",0.5f).setEaseType(GoEaseType.QuartIn));
            Go.to(this, 2, new GoTweenConfig().floatProp("DeformSide",0f).setEaseType(GoEaseType.ElasticOut));
        }
    }
}
