/*
 * Stand-in for the Unity engine (not the engine): MonoBehaviour and the calling of its messages.
 * As in Unity, the messages are methods found by name (any visibility, the most derived first):
 * Awake when the component first is on an active GameObject (at AddComponent, or at activation),
 * OnEnable/OnDisable as it becomes enabled-and-active or stops being so, Start (may be a coroutine)
 * before its first FixedUpdate/Update, Update/FixedUpdate/LateUpdate from the engine loop,
 * OnDestroy when it is destroyed (if it was awake), OnApplicationFocus(true) and
 * OnApplicationPause(false) once before Start, OnApplicationQuit when the application quits,
 * OnTransformParentChanged (to the awake behaviours of active objects) when a parent changes.
 * An exception thrown by a message is logged and the loop goes on. Coroutines are in Coroutines.cs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public partial class MonoBehaviour : Behaviour
	{
		internal bool mAwoken;
		internal bool mEnabledState;
		internal bool mStarted;
		private Lifecycle.Messages mMessages;

		internal Lifecycle.Messages messages
		{
			get { return mMessages ?? (mMessages = Lifecycle.MessagesOf(GetType())); }
		}

		/// <summary>Runs the routine up to its first yield now, then from the engine loop.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return CoroutineScheduler.Start(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, null);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo method = Lifecycle.FindMethod(GetType(), methodName, value != null ? 1 : 0);
			if (method == null || !typeof(IEnumerator).IsAssignableFrom(method.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			IEnumerator routine;
			try
			{
				routine = (IEnumerator)method.Invoke(this, value != null ? new[] { value } : null);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
			return CoroutineScheduler.Start(this, routine, methodName);
		}

		public void StopCoroutine(IEnumerator routine)
		{
			CoroutineScheduler.Stop(this, c => ReferenceEquals(c.routine, routine));
		}

		public void StopCoroutine(Coroutine routine)
		{
			CoroutineScheduler.Stop(this, c => ReferenceEquals(c, routine));
		}

		public void StopCoroutine(string methodName)
		{
			CoroutineScheduler.Stop(this, c => c.methodName == methodName);
		}

		public void StopAllCoroutines()
		{
			CoroutineScheduler.Stop(this, c => true);
		}

		internal override void DestroyNow()
		{
			if (destroyed)
				return;
			if (mEnabledState)
			{
				mEnabledState = false;
				Lifecycle.Call(this, messages.OnDisable);
			}
			if (mAwoken)
				Lifecycle.Call(this, messages.OnDestroy);
			CoroutineScheduler.Stop(this, c => true);
			EngineLoop.Unregister(this);
			base.DestroyNow();
		}
	}

	/// <summary>Finds and calls the MonoBehaviour messages.</summary>
	internal static class Lifecycle
	{
		internal sealed class Messages
		{
			public MethodInfo Awake, OnEnable, Start, Update, FixedUpdate, LateUpdate, OnDisable, OnDestroy;
			public MethodInfo OnApplicationFocus, OnApplicationPause, OnApplicationQuit, OnTransformParentChanged;
		}

		private static readonly Dictionary<Type, Messages> sMessages = new Dictionary<Type, Messages>();
		private static readonly object[] sTrue = { true };
		private static readonly object[] sFalse = { false };

		internal static Messages MessagesOf(Type type)
		{
			lock (sMessages)
			{
				Messages m;
				if (!sMessages.TryGetValue(type, out m))
				{
					m = new Messages
					{
						Awake = FindMethod(type, "Awake", 0),
						OnEnable = FindMethod(type, "OnEnable", 0),
						Start = FindMethod(type, "Start", 0),
						Update = FindMethod(type, "Update", 0),
						FixedUpdate = FindMethod(type, "FixedUpdate", 0),
						LateUpdate = FindMethod(type, "LateUpdate", 0),
						OnDisable = FindMethod(type, "OnDisable", 0),
						OnDestroy = FindMethod(type, "OnDestroy", 0),
						OnApplicationFocus = FindMethod(type, "OnApplicationFocus", 1),
						OnApplicationPause = FindMethod(type, "OnApplicationPause", 1),
						OnApplicationQuit = FindMethod(type, "OnApplicationQuit", 0),
						OnTransformParentChanged = FindMethod(type, "OnTransformParentChanged", 0),
					};
					sMessages[type] = m;
				}
				return m;
			}
		}

		/// <summary>An instance method by name with that many parameters, the most derived first.</summary>
		internal static MethodInfo FindMethod(Type type, string name, int parameterCount)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo method in t.GetMethods(flags))
				{
					if (method.Name == name && !method.IsGenericMethodDefinition && method.GetParameters().Length == parameterCount)
						return method;
				}
			}
			return null;
		}

		internal static object Call(MonoBehaviour behaviour, MethodInfo method, object[] args = null)
		{
			if (method == null)
				return null;
			try
			{
				return method.Invoke(behaviour, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
		}

		/// <summary>Brings one behaviour's Awake/OnEnable/OnDisable state in line with its object.</summary>
		internal static void RefreshOne(MonoBehaviour behaviour)
		{
			GameObject go = behaviour.gameObject;
			if (go == null || behaviour.destroyed)
				return;
			bool active = go.activeInHierarchy;
			if (active && !behaviour.mAwoken)
			{
				behaviour.mAwoken = true;
				Call(behaviour, behaviour.messages.Awake);
				if (behaviour.destroyed)
					return;
				active = go.activeInHierarchy;
			}
			bool shouldBeEnabled = active && behaviour.mEnabled;
			if (shouldBeEnabled && !behaviour.mEnabledState)
			{
				behaviour.mEnabledState = true;
				Call(behaviour, behaviour.messages.OnEnable);
			}
			else if (!shouldBeEnabled && behaviour.mEnabledState)
			{
				behaviour.mEnabledState = false;
				Call(behaviour, behaviour.messages.OnDisable);
			}
			if (!go.activeInHierarchy)
				CoroutineScheduler.Stop(behaviour, c => true);
		}

		/// <summary>RefreshOne for every behaviour of the hierarchy, parents first.</summary>
		internal static void Refresh(GameObject go)
		{
			if (go == null || go.destroyed)
				return;
			foreach (Component component in go.mComponents.ToArray())
			{
				MonoBehaviour behaviour = component as MonoBehaviour;
				if (behaviour != null)
					RefreshOne(behaviour);
			}
			foreach (Transform child in go.transform.mChildren.ToArray())
				Refresh(child.gameObject);
		}

		/// <summary>OnTransformParentChanged for the awake behaviours of the hierarchy's active objects.</summary>
		internal static void ParentChanged(GameObject go)
		{
			if (go == null || go.destroyed || !go.activeInHierarchy)
				return;
			foreach (Component component in go.mComponents.ToArray())
			{
				MonoBehaviour behaviour = component as MonoBehaviour;
				if (behaviour != null && behaviour.mAwoken && !behaviour.destroyed)
					Call(behaviour, behaviour.messages.OnTransformParentChanged);
			}
			foreach (Transform child in go.transform.mChildren.ToArray())
				ParentChanged(child.gameObject);
		}

		/// <summary>OnDisable for every enabled behaviour of the hierarchy (before it is destroyed).</summary>
		internal static void DisableHierarchy(GameObject go)
		{
			foreach (Component component in go.mComponents.ToArray())
			{
				MonoBehaviour behaviour = component as MonoBehaviour;
				if (behaviour != null && behaviour.mEnabledState && !behaviour.destroyed)
				{
					behaviour.mEnabledState = false;
					Call(behaviour, behaviour.messages.OnDisable);
				}
			}
			foreach (Transform child in go.transform.mChildren.ToArray())
				DisableHierarchy(child.gameObject);
		}

		/// <summary>Start (with the first focus and pause messages) for an enabled behaviour not yet started.</summary>
		internal static void StartIfDue(MonoBehaviour behaviour)
		{
			if (behaviour.destroyed || !behaviour.mEnabledState || behaviour.mStarted)
				return;
			behaviour.mStarted = true;
			Messages m = behaviour.messages;
			Call(behaviour, m.OnApplicationFocus, sTrue);
			Call(behaviour, m.OnApplicationPause, sFalse);
			object result = Call(behaviour, m.Start);
			IEnumerator routine = result as IEnumerator;
			if (routine != null && !behaviour.destroyed)
				behaviour.StartCoroutine(routine);
		}
	}
}
