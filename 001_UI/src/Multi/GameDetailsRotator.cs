/*
 * Records the object's world position and Euler angles on awake. On TopTeamRotateEvent it moves
 * the object to a serialized position and turns it to 180 degrees around Y, keeping its X tilt.
 */
using System;
using Core;
using Core.Attributes;
using Development.Logging;
using UnityEngine;

namespace Multi
{
    public class GameDetailsRotator : CoreBehaviour, ITopTeamRotator
    {
        private bool _rotated;

        [SerializeField]
        private Vector3 _rotatedPosition;
        [SerializeField]
        private Vector3 _rotatedRotation;

        [Get]
        private RectTransform _rectTransform;

        /// <summary>
        /// Captured in OnAwake from the world-space position and eulerAngles.
        /// </summary>
        private Vector3 _defaultPosition;
        private Vector3 _defaultRotation;

        protected override void OnAwake()
        {
            base.OnAwake();

            _defaultPosition = _rectTransform.position;
            _defaultRotation = _rectTransform.eulerAngles;
        }

        [CoreRegisterEventHandler(typeof(TopTeamRotateEvent))]
        public void OnTopTeamRotateEvent(object sender, EventArgs arg)
        {
            CoreLogger.Log(this, $"{gameObject.name} | Rotating", LogLevel.Error);

            // position is world space, so _rotatedPosition must be set in world coordinates, not
            // relative to the parent.
            _rectTransform.position = _rotatedPosition;
            _rectTransform.rotation = Quaternion.Euler(_rectTransform.eulerAngles.x, 180, 0);
        }
    }
}
