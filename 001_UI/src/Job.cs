/*
 * As its job work, calls SaveGameNow on the assigned pause manager and passes the job itself;
 * finishing does nothing.
 */
using UnityEngine;

public class Job : ThreadedJob
{
    public PauseManager vrcPauseManager;

    protected override void ThreadFunction()
    {
        vrcPauseManager.SaveGameNow(this);
    }

    protected override void OnFinished()
    {

    }
}
