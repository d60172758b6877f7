/*
 * Moves this object to a given world height and leaves its x and z position unchanged.
 */
using UnityEngine;

namespace Legacy.TeamsAndContenders
{
    public class NetPlaneScript : MonoBehaviour
    {
        public void SetPlaneOnHeight(float height)
        {
            var position = transform.position;
            position.y = height;
            transform.position = position;
        }
    }
}
