/*
 * Stand-in for the Unity engine (not the engine): the screen device's held touch (see
 * ScreenDevice.cs): "drag PATH DX DY" puts a finger down on the object at PATH and moves it DX,
 * DY pixels away, where it stays; "release PATH" lifts it. The pointer events go, as Unity's
 * event system sends them, to the nearest object at or above PATH with a handler of each.
 */
using System.Globalization;
using UnityEngine.EventSystems;

namespace UnityEngine.StandIn
{
	public static partial class ScreenDevice
	{
		private static Vector2 sHeldAt;

		/// <summary>Touches the object at the path and holds the finger moved by DX, DY.</summary>
		public static string Drag(string arguments)
		{
			string[] parts = arguments.Split(' ');
			float dx, dy;
			if (parts.Length != 3 || !float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out dx)
				|| !float.TryParse(parts[2], NumberStyles.Float, CultureInfo.InvariantCulture, out dy))
				return "drag: give PATH DX DY\n";
			GameObject target = Find(parts[0]);
			if (target == null)
				return "drag: no active object at " + parts[0] + "\n";
			GameObject down = ExecuteEvents.GetEventHandler<IPointerDownHandler>(target);
			GameObject drag = ExecuteEvents.GetEventHandler<IDragHandler>(target);
			if (down == null && drag == null)
				return "drag: nothing at " + parts[0] + " or above it takes a touch\n";
			sHeldAt = Vector2.zero;
			if (down != null)
				ExecuteEvents.Execute(down, new PointerEventData { position = sHeldAt }, ExecuteEvents.pointerDownHandler);
			sHeldAt = new Vector2(dx, dy);
			if (drag != null)
				ExecuteEvents.Execute(drag, new PointerEventData { position = sHeldAt }, (IDragHandler h, BaseEventData e) => h.OnDrag((PointerEventData)e));
			return "drag: " + PathOf(drag ?? down) + " held at " + dx.ToString(CultureInfo.InvariantCulture) + ", " + dy.ToString(CultureInfo.InvariantCulture) + "\n";
		}

		/// <summary>Lifts the finger held on the object at the path.</summary>
		public static string Release(string path)
		{
			GameObject target = Find(path);
			if (target == null)
				return "release: no active object at " + path + "\n";
			GameObject up = ExecuteEvents.GetEventHandler<IPointerUpHandler>(target);
			if (up == null)
				return "release: nothing at " + path + " or above it takes a touch\n";
			ExecuteEvents.Execute(up, new PointerEventData { position = sHeldAt }, ExecuteEvents.pointerUpHandler);
			return "release: " + PathOf(up) + "\n";
		}
	}
}
