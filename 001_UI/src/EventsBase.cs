/*
 * Lets MonoBehaviour subclasses raise events through the scene's EventsManager, which is looked up
 * on first use and then cached. Events can be raised at once, after a delay in seconds, or at the
 * end of the current frame. The delayed forms run a coroutine on this component that ends by
 * calling InvokeEvent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EventsBase : MonoBehaviour
{
    private EventsManager vrcEventsManager;
    public EventsManager Pr_EventsManager
    {
        get
        {
            // The lookup repeats on every access while no manager is found, so a manager created
            // later is still picked up.
            if ( this.vrcEventsManager == null )
            {
                this.vrcEventsManager = Object.FindObjectOfType< EventsManager >();
            }
            return this.vrcEventsManager;
        }
    }

    public void InvokeEvent( En_EventsNames vrpName, object vrpAdditionalObject, object vrpSender )
    {
        if ( this.Pr_EventsManager == null )
        {
            return;
        }

        this.Pr_EventsManager.InvokeEvent( vrpName, vrpAdditionalObject, vrpSender );
    }

    public void InvokeEventDelayed( En_EventsNames vrpName, object vrpAdditionalObject, object vrpSender, float vrpDelay )
    {
        // Mathf.Abs turns a negative delay into a positive wait, so -2 also waits 2 seconds.
        this.StartCoroutine( this.CaroutineDelayEvent( vrpName, vrpAdditionalObject, vrpSender, Mathf.Abs( vrpDelay ), false ) );
    }

    public void InvokeEventAfterFrame( En_EventsNames vrpName, object vrpAdditionalObject, object vrpSender )
    {
        this.StartCoroutine( this.CaroutineDelayEvent( vrpName, vrpAdditionalObject, vrpSender, 0f, true ) );
    }

    private IEnumerator CaroutineDelayEvent( En_EventsNames vrpName, object vrpAdditionalObject, object vrpSender, float vrpDelay, bool vrpEndFrame )
    {
        if ( vrpEndFrame == true )
        {
            yield return new WaitForEndOfFrame();
        }
        else
        {
            yield return new WaitForSeconds( vrpDelay );
        }
        
        this.InvokeEvent( vrpName, vrpAdditionalObject, vrpSender );
    }
}
