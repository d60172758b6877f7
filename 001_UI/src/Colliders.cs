/*
 * Forwards Unity trigger and collision callbacks as a single Ev_OnCollided event. Each callback is
 * filtered by per-kind enable flags and by a layer mask on the other object. ColliderItem is a
 * separate serializable rule that accepts or rejects a GameObject by tag, by name or by layer
 * name.
 */
using System;
using UnityEngine;

public class ColliderInfo : MonoBehaviour
{

    #region NATIVE MONOBEHAVIOUR
    /// <summary>
    /// Pr_Collider is the assigned MainCollider if there is one, otherwise this object's own
    /// Collider.
    /// </summary>
    private void Awake()
    {
        if (MainCollider != null)
        {
            Pr_Collider = MainCollider;
        }
        else
        {
            Pr_Collider = GetComponent<Collider>();
        }
    }

    private void OnTriggerEnter(Collider vrpCollider)
    {
        // Triggers give no contact data, so the other collider's transform position is passed as
        // the contact point.
        CheckCollidersInfo(vrpCollider, vrpCollider.transform.position, En_TriggerColliderStatus.Enter, true);
    }

    private void OnTriggerExit(Collider vrpCollider)
    {
        CheckCollidersInfo(vrpCollider, vrpCollider.transform.position, En_TriggerColliderStatus.Exit, true);
    }

    private void OnTriggerStay(Collider vrpCollder)
    {
        CheckCollidersInfo(vrpCollder, vrpCollder.transform.position, En_TriggerColliderStatus.Stay, true);
    }

    private void OnCollisionEnter(Collision vrpCollder)
    {
        // Collisions report a real contact point, taken from the first contact.
        CheckCollidersInfo(vrpCollder.collider, GetContactPointFromCollision(vrpCollder), En_TriggerColliderStatus.Enter, false);
    }

    private void OnCollisionExit(Collision vrpCollder)
    {
        CheckCollidersInfo(vrpCollder.collider, GetContactPointFromCollision(vrpCollder), En_TriggerColliderStatus.Exit, false);
    }
    #endregion

    #region MY FUNC
    public delegate void OnCollidedWithItem(Collider vrpCollider, Vector3 vrpContactPoint, En_TriggerColliderStatus vrpStatus);
    public event OnCollidedWithItem Ev_OnCollided;

    public Collider Pr_Collider { get; internal set; }

    public Collider MainCollider;
    /// <summary>
    /// A LayerMask defaults to no layers, so no events are raised until layers are chosen here.
    /// </summary>
    public LayerMask ColliderMask;
    
    //trigger
    public bool TriggerEnter = true;
    /// <summary>
    /// By default only trigger enter is reported; every other trigger and collision kind must be
    /// switched on.
    /// </summary>
    public bool TriggerExit = false;
    public bool TriggerStay = false;
    
    //collider
    public bool ColliderEnter = false;
    public bool ColliderExit = false;
    #endregion

    #region MY FUNCS
    /// <summary>
    /// If the collision carries no contacts, the centre of the other collider's bounds is used
    /// instead.
    /// </summary>
    private Vector3 GetContactPointFromCollision(Collision vrpCollision)
    {
        Vector3 vrlColliderCenterPoint = vrpCollision.collider.bounds.center;
        if (vrpCollision.contacts == null || vrpCollision.contacts.Length == 0)
            return vrlColliderCenterPoint;

        Vector3 vrlContactPoint = vrpCollision.contacts[0].point;

        return vrlContactPoint;
    }

    private void CheckCollidersInfo(Collider vrpCollider, Vector3 vrpContactPoint, En_TriggerColliderStatus vrpStatus, bool vrpTriger = true)
    {
        if (!IsCorrectColliderTypeAndAction(vrpStatus, vrpTriger))
            return;

        // Turns the layer index into a bit and tests it against the mask. For example, layer 8
        // gives 256, which is nonzero only if bit 8 is set in ColliderMask.
        int vrlIncluded = ((1 << vrpCollider.gameObject.layer) & ColliderMask);
        if (vrlIncluded != 0)
        {
            InvokeEventCollider(vrpCollider, vrpContactPoint, vrpStatus);
        }
    }

    /// <summary>
    /// Collisions have no Stay case, so a non-trigger Stay always returns false.
    /// </summary>
    public bool IsCorrectColliderTypeAndAction(En_TriggerColliderStatus vrpStatus, bool vrpTriger)
    {
        if (vrpTriger)
        {
            if (vrpStatus == En_TriggerColliderStatus.Enter && TriggerEnter)
            {
                return true;
            }
            else if (vrpStatus == En_TriggerColliderStatus.Exit && TriggerExit)
            {
                return true;
            }
            else if (vrpStatus == En_TriggerColliderStatus.Stay && TriggerStay)
            {
                return true;
            }
        }
        else
        {
            if (vrpStatus == En_TriggerColliderStatus.Enter && ColliderEnter)
            {
                return true;
            }
            else if (vrpStatus == En_TriggerColliderStatus.Exit && ColliderExit)
            {
                return true;
            }
        }

        return false;
    }

    private void InvokeEventCollider(Collider vrpCollider, Vector3 vrpContactPoint, En_TriggerColliderStatus vrpStatus)
    {
        // With no subscribers, the filtered callback is dropped.
        if (Ev_OnCollided != null)
        {
            Ev_OnCollided.Invoke(vrpCollider, vrpContactPoint, vrpStatus);
        }
    }
    #endregion
}

[Serializable]
public class ColliderItem
{
    public En_ColliderAction Action;
    public string Tag;
    public string Name;
    public string[] Layers;

    /// <summary>
    /// Rules are checked in order: tag, then name, then the layer list, and the first match returns
    /// true only for Accept. When nothing matches the result is false for either Action, so a
    /// Reject rule never yields true. A non-empty tag that does not match falls through to the name
    /// check. An unknown layer name maps to −1 and matches no object.
    /// </summary>
    public bool CanTriggerCollider(GameObject vrpGameObject)
    {
        if (vrpGameObject == null)
            return false;

        if (!string.IsNullOrEmpty(Tag) && vrpGameObject.CompareTag(Tag))
        {
            return Action == En_ColliderAction.Accept ? true : false;
        }
        else if (!string.IsNullOrEmpty(Name) && Name.CompareTo(vrpGameObject.name) == 0)
        {
            return Action == En_ColliderAction.Accept ? true : false;
        }
        else if(Layers != null && Layers.Length > 0)
        {
            foreach (string vrlLayerName in Layers)
            {
                if (string.IsNullOrEmpty(vrlLayerName))
                    continue;

                var vrlLayerId = LayerMask.NameToLayer(vrlLayerName);
                if (vrpGameObject.layer == vrlLayerId)
                {
                    return Action == En_ColliderAction.Accept ? true : false;
                }
            }
        }

        return false;
    }
}
