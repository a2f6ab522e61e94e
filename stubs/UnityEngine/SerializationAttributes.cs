/*
 * Stand-in for the Unity engine (not the engine): UnityEngine.Serialization, the namespace of the
 * serializer's attributes. FormerlySerializedAs names a field's earlier name for data saved under
 * it; the prefab placeholders hold no saved data, so nothing reads it here.
 */
using System;

namespace UnityEngine.Serialization
{
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class FormerlySerializedAsAttribute : Attribute
	{
		public FormerlySerializedAsAttribute(string oldName)
		{
			this.oldName = oldName;
		}

		public string oldName { get; private set; }
	}
}
