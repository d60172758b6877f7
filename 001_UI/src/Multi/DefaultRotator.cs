/*
 * On TopTeamRotateEvent, turns this object to 180 degrees around Y, keeps its X tilt and zeroes Z.
 */
using Core;
using Core.Attributes;
using Development.Logging;
using UnityEngine;

namespace Multi
{
    public class DefaultRotator : CoreBehaviour, ITopTeamRotator
    {
        [Get]
        private RectTransform _rectTransform;

        [CoreRegisterEventHandler(typeof(TopTeamRotateEvent))]
        public void OnTopTeamRotateEvent(object sender, System.EventArgs arg)
        {
            CoreLogger.Log(this, $"{gameObject.name} | Rotating", LogLevel.Error);

            // The RectTransform is rotated when one was injected; otherwise the object's plain
            // transform is rotated.
            if (_rectTransform != null)
            {
                _rectTransform.rotation = Quaternion.Euler(_rectTransform.eulerAngles.x, 180, 0);
                return;
            }

            transform.rotation = Quaternion.Euler(transform.eulerAngles.x, 180, 0);
        }
    }
}
