/*
 * Stand-in for the Unity engine (not the engine): UnityEngine.EventSystems. The base of the UI
 * components (UIBehaviour), the event data and the pointer handler interfaces. There is no
 * pointer, raycaster or EventSystem object: the screen device (ScreenDevice.cs) sends the events
 * of a touch straight to the object it names, in Unity's order (down, up, click), the way Unity's
 * ExecuteEvents does (internal here).
 */
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		/// <summary>Enabled and on an object active in the hierarchy.</summary>
		public virtual bool IsActive()
		{
			return isActiveAndEnabled;
		}
	}

	public abstract class AbstractEventData
	{
		public bool used { get; private set; }

		public virtual void Use()
		{
			used = true;
		}
	}

	public class BaseEventData : AbstractEventData
	{
	}

	/// <summary>A pointer event: position is the screen point (the stand-in's touches have none: zero).</summary>
	public class PointerEventData : BaseEventData
	{
		public Vector2 position { get; set; }
	}

	public interface IEventSystemHandler
	{
	}

	public interface IPointerEnterHandler : IEventSystemHandler
	{
		void OnPointerEnter(PointerEventData eventData);
	}

	public interface IPointerExitHandler : IEventSystemHandler
	{
		void OnPointerExit(PointerEventData eventData);
	}

	public interface IPointerDownHandler : IEventSystemHandler
	{
		void OnPointerDown(PointerEventData eventData);
	}

	public interface IPointerUpHandler : IEventSystemHandler
	{
		void OnPointerUp(PointerEventData eventData);
	}

	public interface IPointerClickHandler : IEventSystemHandler
	{
		void OnPointerClick(PointerEventData eventData);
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

	public interface IDropHandler : IEventSystemHandler
	{
		void OnDrop(PointerEventData eventData);
	}

	/// <summary>Sends an event to the handlers of an object, as Unity's ExecuteEvents does.</summary>
	internal static class ExecuteEvents
	{
		public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

		public static readonly EventFunction<IPointerDownHandler> pointerDownHandler = (h, e) => h.OnPointerDown((PointerEventData)e);
		public static readonly EventFunction<IPointerUpHandler> pointerUpHandler = (h, e) => h.OnPointerUp((PointerEventData)e);
		public static readonly EventFunction<IPointerClickHandler> pointerClickHandler = (h, e) => h.OnPointerClick((PointerEventData)e);

		/// <summary>
		/// Calls the function on every enabled component of the active object that implements T;
		/// true when there was one. An exception from a handler is logged and the others still run.
		/// </summary>
		public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
		{
			if (target == null || !target.activeInHierarchy)
				return false;
			var handlers = new List<T>();
			foreach (Component component in target.GetComponents<Component>())
			{
				Behaviour behaviour = component as Behaviour;
				if (component is T && (behaviour == null || behaviour.enabled))
					handlers.Add((T)(object)component);
			}
			foreach (T handler in handlers)
			{
				try
				{
					functor(handler, eventData);
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
			return handlers.Count > 0;
		}

		/// <summary>The object or its nearest parent with an enabled handler of T, or null.</summary>
		public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
		{
			for (Transform t = root != null ? root.transform : null; t != null; t = t.parent)
			{
				foreach (Component component in t.GetComponents<Component>())
				{
					Behaviour behaviour = component as Behaviour;
					if (component is T && (behaviour == null || behaviour.enabled))
						return t.gameObject;
				}
			}
			return null;
		}
	}
}
