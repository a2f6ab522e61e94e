/*
 * Stand-in for the Unity engine (not the engine): the Java side of an Android player.
 * A Java class is a .NET class marked [JavaClass("package.Name")] in a loaded assembly (the SDK
 * stand-ins in stubs/Plugins); AndroidJavaObject makes one with the given arguments, Call and
 * Call<T> invoke its public method of that name and argument count, and a class no stand-in
 * provides throws AndroidJavaException, as a missing class does on a device.
 * A Java object that answers its listener calls UnityPlayer.UnitySendMessage(object, method,
 * text); as in Unity, the message goes at the next frame to every behaviour of the active
 * GameObject of that name that has the method (any visibility, one string or no parameter).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class JavaClassAttribute : Attribute
	{
		public JavaClassAttribute(string name)
		{
			Name = name;
		}

		public string Name { get; private set; }
	}

	public class AndroidJavaException : Exception
	{
		public AndroidJavaException(string message) : base(message)
		{
		}
	}

	public partial class AndroidJavaObject
	{
		private static readonly string[] sStandInAssemblies = { "Plugins" };
		private static Dictionary<string, Type> sClasses;

		private readonly Type mType;
		private readonly object mInstance;

		public AndroidJavaObject(string className, params object[] args)
		{
			mType = FindClass(className);
			mInstance = Activator.CreateInstance(mType, args ?? new object[0]);
		}

		public void Call(string methodName, params object[] args)
		{
			Invoke(methodName, args);
		}

		public T Call<T>(string methodName, params object[] args)
		{
			object value = Invoke(methodName, args);
			return value == null ? default(T) : (T)value;
		}

		private object Invoke(string methodName, object[] args)
		{
			args = args ?? new object[0];
			var method = mType.GetMethods(BindingFlags.Public | BindingFlags.Instance).FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Length);
			if (method == null)
				throw new AndroidJavaException("java.lang.NoSuchMethodError: " + mType.Name + "." + methodName + " with " + args.Length + " arguments");
			try
			{
				return method.Invoke(mInstance, args);
			}
			catch (TargetInvocationException e)
			{
				throw new AndroidJavaException(e.InnerException.GetType().Name + ": " + e.InnerException.Message);
			}
		}

		private static Type FindClass(string className)
		{
			lock (sStandInAssemblies)
			{
				if (sClasses == null)
				{
					sClasses = new Dictionary<string, Type>();
					foreach (var name in sStandInAssemblies)
					{
						try
						{
							Assembly.Load(name);
						}
						catch (Exception)
						{
							// Not beside this program: its classes are missing, as on a device without the SDK.
						}
					}
					foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
					{
						foreach (var type in assembly.GetTypes())
						{
							var java = type.GetCustomAttribute<JavaClassAttribute>();
							if (java != null)
								sClasses[java.Name] = type;
						}
					}
				}
				Type found;
				if (!sClasses.TryGetValue(className, out found))
					throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
				return found;
			}
		}
	}

}

namespace UnityEngine.StandIn
{
	/// <summary>The Java side's way back to the game (com.unity3d.player.UnityPlayer).</summary>
	public static class UnityPlayer
	{
		private static readonly Queue<string[]> sMessages = new Queue<string[]>();

		/// <summary>Queues the message for the next frame; callable from any thread.</summary>
		public static void UnitySendMessage(string gameObjectName, string methodName, string message)
		{
			lock (sMessages)
				sMessages.Enqueue(new[] { gameObjectName, methodName, message });
		}

		/// <summary>Delivers the queued messages; the engine loop calls it each frame before Update.</summary>
		internal static void DeliverMessages()
		{
			while (true)
			{
				string[] next;
				lock (sMessages)
				{
					if (sMessages.Count == 0)
						return;
					next = sMessages.Dequeue();
				}
				GameObject target = GameObject.Find(next[0]);
				if (target == null)
				{
					Debug.LogError("UnitySendMessage: no GameObject named " + next[0]);
					continue;
				}
				foreach (MonoBehaviour behaviour in target.GetComponents<MonoBehaviour>())
				{
					var method = behaviour.GetType().GetMethod(next[1], BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
					if (method == null)
						continue;
					method.Invoke(behaviour, method.GetParameters().Length == 1 ? new object[] { next[2] } : new object[0]);
				}
			}
		}
	}
}
