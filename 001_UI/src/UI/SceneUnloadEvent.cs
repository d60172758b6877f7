/*
 * A CoreGameEvent subclass carrying one SceneName, set in the constructor and read-only
 * afterwards.
 */
using Core.InternalCommunication;

namespace UI
{
    public class SceneUnloadEvent : CoreGameEvent
    {
        public SceneName Scene { get; }
        
        public SceneUnloadEvent(SceneName scene)
        {
            Scene = scene;
        }
    }
}
