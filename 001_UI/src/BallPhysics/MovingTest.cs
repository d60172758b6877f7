/*
 * Swings this object along world X around its starting position, with _speed as the amplitude and
 * a period of 2π seconds.
 */
using UnityEngine;

#nullable enable

namespace BallPhysics
{
    public class MovingTest : MonoBehaviour
    {
        [SerializeField]
        [Range(0f, 10f)]
        private float _speed = 4f;

        private Vector3 _startPos;

        private void Awake() => _startPos = transform.position;

        private void Update() =>
            transform.position = _startPos + new Vector3(Mathf.Sin(Time.time) * _speed, 0, 0);
    }
}
