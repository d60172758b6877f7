/*
 * Holds the accordion group's transition setting, instant by default or a tween lasting 0.3
 * seconds, for other code to read. Unity adds the required layout group, size fitter and toggle
 * group when it is attached.
 */
namespace UnityEngine.UI.Extensions
{
    [RequireComponent(typeof(VerticalLayoutGroup), typeof(ContentSizeFitter), typeof(ToggleGroup))]
    [AddComponentMenu("UI/Extensions/Accordion/Accordion Group")]
    public class Accordion : MonoBehaviour
    {
        [SerializeField]private Transition m_Transition = Transition.Instant;
        [SerializeField]private float m_TransitionDuration = 0.3f;
        public Transition transition { get { return m_Transition; } set { m_Transition = value; } }
        public float transitionDuration { get { return m_TransitionDuration; } set { m_TransitionDuration = value; } }
        public enum Transition { Instant, Tween }
    }
}
