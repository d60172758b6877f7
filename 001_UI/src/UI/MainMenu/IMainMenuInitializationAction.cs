/*
 * A main menu startup step with an ordering key, a run-once flag, Execute and a settable
 * OnFinalize callback.
 */
using System;

namespace UI.MainMenu
{
    public interface IMainMenuInitializationAction
    {
        int ExecutionOrder { get; }

        bool ExecuteOnlyOnce { get; }

        Action OnFinalize { get; set; }

        void Execute();
    }
}
