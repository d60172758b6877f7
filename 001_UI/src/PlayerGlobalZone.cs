/*
 * Stores a box collider as a zone and tests points against it on x and z only. SetGlobalZone must
 * run before any test; it stores the collider first, then calls the OnGlobalZoneChanged hook for
 * subclasses.
 */
using UnityEngine;

public class PlayerGlobalZone : EventsBase {

    public BoxCollider Pr_GlobalZone { get; internal set; }

    public void SetGlobalZone(BoxCollider vrpGlobalZone)
    {
        Pr_GlobalZone = vrpGlobalZone;
        OnGlobalZoneChanged();
    }

    protected virtual void OnGlobalZoneChanged()
    {

    }

    public bool IsPositionInGlobalZone(Vector3 vrpPosition)
    {
        //Y flor has no info in this matter 
        Bounds lvcBound = Pr_GlobalZone.bounds;
        // Moving y to the box centre lets a point at any height pass the vertical check.
        vrpPosition.y = lvcBound.center.y;

        return Pr_GlobalZone.bounds.Contains(vrpPosition);
    }
}
