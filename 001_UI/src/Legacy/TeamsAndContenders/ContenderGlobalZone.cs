/*
 * Base for contender components that need a court box. SetGlobalZone stores the box and calls a
 * hook that subclasses may override, and positions are tested against the box while ignoring
 * height.
 */
using Core;
using UnityEngine;

namespace Legacy.TeamsAndContenders
{
    public class ContenderGlobalZone : CoreBehaviour
    {
        protected BoxCollider GlobalZone;

        public void SetGlobalZone(BoxCollider vrpGlobalZone)
        {
            GlobalZone = vrpGlobalZone;
            OnGlobalZoneChanged();
        }

        protected virtual void OnGlobalZoneChanged()
        {

        }

        public bool IsPositionInGlobalZone(Vector3 position)
        {
            // Height is moved to the box centre first, so only x and z decide the result;
            // SetGlobalZone must have been called before this.
            position.y = GlobalZone.bounds.center.y;
            return GlobalZone.bounds.Contains(position);
        }
    }
}
