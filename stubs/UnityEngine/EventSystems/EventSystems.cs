// Stands in for the Unity engine (UnityEngine.UI package, UnityEngine.EventSystems): pointer events and the
// handler interfaces. No raycasting is done: the start or a test sends pointer events to an object through
// EngineHost.Click / EngineHost.SendPointer.
namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler
	{
	}

	public interface IPointerClickHandler : IEventSystemHandler
	{
		void OnPointerClick(PointerEventData eventData);
	}

	public interface IPointerDownHandler : IEventSystemHandler
	{
		void OnPointerDown(PointerEventData eventData);
	}

	public interface IPointerUpHandler : IEventSystemHandler
	{
		void OnPointerUp(PointerEventData eventData);
	}

	public interface IPointerEnterHandler : IEventSystemHandler
	{
		void OnPointerEnter(PointerEventData eventData);
	}

	public interface IPointerExitHandler : IEventSystemHandler
	{
		void OnPointerExit(PointerEventData eventData);
	}

	public interface IBeginDragHandler : IEventSystemHandler
	{
		void OnBeginDrag(PointerEventData eventData);
	}

	public interface IDragHandler : IEventSystemHandler
	{
		void OnDrag(PointerEventData eventData);
	}

	public interface IEndDragHandler : IEventSystemHandler
	{
		void OnEndDrag(PointerEventData eventData);
	}

	public class BaseEventData
	{
	}

	public class PointerEventData : BaseEventData
	{
		public enum InputButton
		{
			Left = 0,
			Right = 1,
			Middle = 2,
		}

		/// <summary>
		/// The event system argument is ignored here. In Unity, BaseEventData keeps the event
		/// system it was created with.
		/// </summary>
		public PointerEventData(EventSystem eventSystem) { }

		public Vector2 position { get; set; }
		public InputButton button { get; set; }
	}

	public class EventSystem : UIBehaviour
	{
		/// <summary>
		/// This stays null until something assigns it. In Unity, an enabled EventSystem becomes
		/// current on its own.
		/// </summary>
		public static EventSystem current { get; set; }
	}

	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake() { }
		protected virtual void OnEnable() { }
		protected virtual void Start() { }
		protected virtual void OnDisable() { }
		protected virtual void OnDestroy() { }

		public virtual bool IsActive() { return isActiveAndEnabled; }
	}
}
