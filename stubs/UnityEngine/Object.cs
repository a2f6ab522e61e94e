/*
 * Stand-in for the Unity engine (not the engine): the base of engine objects, components and the
 * MonoBehaviour the game's classes derive from. Objects are plain .NET objects; Destroy marks one
 * destroyed.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		internal static readonly List<Object> All = new List<Object>();
		internal bool destroyed;

		public Object()
		{
			lock (All)
				All.Add(this);
		}

		public string name { get; set; }

		public static void Destroy(Object obj)
		{
			if (obj == null)
				return;
			obj.destroyed = true;
			lock (All)
				All.Remove(obj);
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = ReferenceEquals(a, null) || a.destroyed;
			bool bNull = ReferenceEquals(b, null) || b.destroyed;
			if (aNull || bNull)
				return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object obj)
		{
			return obj != null;
		}

		public override bool Equals(object other)
		{
			return other is Object && this == (Object)other;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}

	public class Component : Object
	{
	}

	public class Behaviour : Component
	{
	}

	public class MonoBehaviour : Behaviour
	{
	}

	public static class Resources
	{
		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			lock (Object.All)
				return Object.All.FindAll(o => type.IsInstanceOfType(o)).ToArray();
		}
	}
}
