/*
 * Going back from this scene publishes a change to the previous scene.
 */
using Core;

namespace UI.EveryDayPoints
{
    public class EveryDayPointsSceneRules : SceneRules
    {
        public override void OnGoBack()
        {
            Publish(new SceneChangeEvent(SceneName.Back));
        }
    }
}
