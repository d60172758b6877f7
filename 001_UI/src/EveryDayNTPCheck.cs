/*
 * Offers a one-at-a-time request for server time that reports back through the Ev_ServerTime
 * event. As written, the coroutine waits half a second and then always reports failure with a time
 * of 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class EveryDayNTPCheck : MonoBehaviour
{

    #region VARS

    /// <summary>
    /// Set while a request is pending, so calls made in the meantime are dropped, not queued, until
    /// the coroutine clears it.
    /// </summary>
    private bool vrcAlreadyInvoked;

    #endregion

    #region EVENT HANDLING

    public delegate void OnServerTimeStatus(bool vrpSuccess, long vrpTime);
    public event OnServerTimeStatus Ev_ServerTime;
    private void InvokeEventServerTime(bool vrpSucces, long vrpTime)
    {
        if (Ev_ServerTime != null)
            Ev_ServerTime(vrpSucces, vrpTime);
    }

    #endregion
    #region PUBLIC 

    public void RetreiveServerTime()
    {
        if (!vrcAlreadyInvoked)
        {
            vrcAlreadyInvoked = true;
            StartCoroutine(CoroutineServerTime());
        }
    }
    #endregion

    #region PRIVATE

    IEnumerator CoroutineServerTime()
    {
        yield return new WaitForSeconds(0.5f);

        bool vrlSuccess = false;
        long vrlTime = 0;

        InvokeEventServerTime(vrlSuccess, vrlTime);

        // Cleared only after listeners have been notified, so a handler that calls
        // RetreiveServerTime again during the event is ignored.
        vrcAlreadyInvoked = false;
    }
    #endregion

}
