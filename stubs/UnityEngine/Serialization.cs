/*
 * Stand-in for the Unity engine (not the engine): serialization. The attributes and the callback
 * interface Unity's serializer knows, the inspector's attributes (they only mark fields here;
 * RequireComponent is obeyed by AddComponent, see GameObject.cs), JsonUtility, and the rule both JsonUtility and
 * Object.Instantiate use for which fields are serialized, as Unity documents it: instance fields
 * that are public or marked [SerializeField], not static, readonly, const or [NonSerialized], of a
 * serializable type (primitive, enum, string, engine object reference, one-dimensional array or
 * List<T> of those, or a [Serializable] class or struct of the program's own).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;

// The [Serializable] and [NonSerialized] flags are what Unity's serializer reads.
#pragma warning disable SYSLIB0050

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute
	{
	}

	/// <summary>The components AddComponent adds first when the object lacks them.</summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public Type m_Type1;
		public Type m_Type2;

		public RequireComponent(Type requiredComponent)
		{
			m_Type0 = requiredComponent;
		}

		public RequireComponent(Type requiredComponent, Type requiredComponent2)
		{
			m_Type0 = requiredComponent;
			m_Type1 = requiredComponent2;
		}

		public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3)
		{
			m_Type0 = requiredComponent;
			m_Type1 = requiredComponent2;
			m_Type2 = requiredComponent3;
		}
	}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public sealed class HeaderAttribute : Attribute
	{
		public readonly string header;

		public HeaderAttribute(string header)
		{
			this.header = header;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class TooltipAttribute : Attribute
	{
		public readonly string tooltip;

		public TooltipAttribute(string tooltip)
		{
			this.tooltip = tooltip;
		}
	}

	/// <summary>
	/// Only the one-argument constructor is given, unlike Unity's ContextMenu, which also has
	/// constructors taking a validate flag and a priority.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public sealed class ContextMenu : Attribute
	{
		public readonly string menuItem;

		public ContextMenu(string itemName)
		{
			menuItem = itemName;
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class CreateAssetMenuAttribute : Attribute
	{
		public string fileName { get; set; }
		public string menuName { get; set; }
		public int order { get; set; }
	}

	public interface ISerializationCallbackReceiver
	{
		void OnBeforeSerialize();
		void OnAfterDeserialize();
	}

	/// <summary>JSON of an object's serialized fields; engine object references are left out.</summary>
	public static class JsonUtility
	{
		private const int MaxDepth = 10;

		/// <summary>
		/// Only the compact form is given here: Unity also has an overload of ToJson with a
		/// prettyPrint flag, plus FromJson with a Type argument and FromJsonOverwrite, and none of
		/// these exist in this stub.
		/// </summary>
		public static string ToJson(object obj)
		{
			if (obj == null)
				return string.Empty;
			var stream = new MemoryStream();
			using (var writer = new Utf8JsonWriter(stream))
				Write(writer, obj.GetType(), obj, 0);
			return Encoding.UTF8.GetString(stream.ToArray());
		}

		public static T FromJson<T>(string json)
		{
			if (string.IsNullOrEmpty(json))
				return default(T);
			using (JsonDocument document = JsonDocument.Parse(json))
				return (T)Read(typeof(T), document.RootElement, 0);
		}

		private static void Write(Utf8JsonWriter writer, Type type, object value, int depth)
		{
			if (type == typeof(string))
				writer.WriteStringValue((string)value ?? string.Empty);
			else if (type == typeof(bool))
				writer.WriteBooleanValue((bool)value);
			else if (type.IsEnum)
				writer.WriteNumberValue(Convert.ToInt64(value));
			else if (type == typeof(float) || type == typeof(double))
				writer.WriteNumberValue(Convert.ToDouble(value));
			else if (type == typeof(ulong))
				writer.WriteNumberValue((ulong)value);
			else if (type.IsPrimitive)
				writer.WriteNumberValue(Convert.ToInt64(value));
			else if (SerializedFields.ElementType(type) != null)
			{
				Type element = SerializedFields.ElementType(type);
				writer.WriteStartArray();
				if (value != null && depth < MaxDepth)
				{
					foreach (object item in (IEnumerable)value)
						Write(writer, element, item, depth + 1);
				}
				writer.WriteEndArray();
			}
			else
			{
				writer.WriteStartObject();
				if (value == null && depth < MaxDepth)
					value = SerializedFields.New(type);
				if (value != null && depth < MaxDepth)
				{
					var receiver = value as ISerializationCallbackReceiver;
					if (receiver != null)
						receiver.OnBeforeSerialize();
					foreach (FieldInfo field in SerializedFields.Of(type))
					{
						if (typeof(Object).IsAssignableFrom(field.FieldType))
							continue;
						writer.WritePropertyName(field.Name);
						Write(writer, field.FieldType, field.GetValue(value), depth + 1);
					}
				}
				writer.WriteEndObject();
			}
		}

		private static object Read(Type type, JsonElement json, int depth)
		{
			if (json.ValueKind == JsonValueKind.Null || json.ValueKind == JsonValueKind.Undefined)
				return type.IsValueType ? Activator.CreateInstance(type) : null;
			if (type == typeof(string))
				return json.ValueKind == JsonValueKind.String ? json.GetString() : json.GetRawText();
			if (type == typeof(bool))
				return json.GetBoolean();
			if (type.IsEnum)
				return json.ValueKind == JsonValueKind.String ? Enum.Parse(type, json.GetString(), true) : Enum.ToObject(type, json.GetInt64());
			if (type == typeof(float) || type == typeof(double))
				return Convert.ChangeType(json.GetDouble(), type);
			if (type == typeof(ulong))
				return json.GetUInt64();
			if (type.IsPrimitive)
				return Convert.ChangeType(json.GetInt64(), type);
			Type element = SerializedFields.ElementType(type);
			if (element != null)
			{
				var items = new List<object>();
				if (json.ValueKind == JsonValueKind.Array && depth < MaxDepth)
				{
					foreach (JsonElement item in json.EnumerateArray())
						items.Add(Read(element, item, depth + 1));
				}
				return SerializedFields.MakeCollection(type, element, items);
			}
			if (typeof(Object).IsAssignableFrom(type))
				return null;
			object result = SerializedFields.New(type);
			if (json.ValueKind == JsonValueKind.Object && depth < MaxDepth)
			{
				foreach (FieldInfo field in SerializedFields.Of(type))
				{
					JsonElement value;
					if (!typeof(Object).IsAssignableFrom(field.FieldType) && json.TryGetProperty(field.Name, out value))
						field.SetValue(result, Read(field.FieldType, value, depth + 1));
				}
			}
			var receiver = result as ISerializationCallbackReceiver;
			if (receiver != null)
				receiver.OnAfterDeserialize();
			return result;
		}
	}

	/// <summary>Which fields Unity serializes, and a copy of them (for Instantiate).</summary>
	internal static class SerializedFields
	{
		private static readonly Dictionary<Type, FieldInfo[]> sFields = new Dictionary<Type, FieldInfo[]>();

		/// <summary>The serialized fields of the type, base class fields first.</summary>
		internal static FieldInfo[] Of(Type type)
		{
			lock (sFields)
			{
				FieldInfo[] fields;
				if (sFields.TryGetValue(type, out fields))
					return fields;
				var chain = new List<Type>();
				for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
					chain.Insert(0, t);
				var result = new List<FieldInfo>();
				foreach (Type t in chain)
				{
					foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (field.IsInitOnly || field.IsLiteral || field.IsNotSerialized)
							continue;
						if (!field.IsPublic && !field.IsDefined(typeof(SerializeField), false))
							continue;
						if (IsSerializable(field.FieldType))
							result.Add(field);
					}
				}
				fields = result.ToArray();
				sFields[type] = fields;
				return fields;
			}
		}

		internal static bool IsSerializable(Type type)
		{
			if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
				return true;
			Type element = ElementType(type);
			if (element != null)
				return ElementType(element) == null && IsSerializable(element);
			if (type.IsAbstract || type.IsGenericTypeDefinition || type.IsPointer || typeof(Delegate).IsAssignableFrom(type))
				return false;
			if (type.Namespace != null && type.Namespace.StartsWith("System", StringComparison.Ordinal))
				return false;
			return (type.Attributes & TypeAttributes.Serializable) != 0;
		}

		/// <summary>The element type of a one-dimensional array or a List&lt;T&gt;, else null.</summary>
		internal static Type ElementType(Type type)
		{
			if (type.IsArray)
				return type.GetArrayRank() == 1 ? type.GetElementType() : null;
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
				return type.GetGenericArguments()[0];
			return null;
		}

		internal static object MakeCollection(Type type, Type element, List<object> items)
		{
			if (type.IsArray)
			{
				Array array = Array.CreateInstance(element, items.Count);
				for (int i = 0; i < items.Count; i++)
					array.SetValue(items[i], i);
				return array;
			}
			var list = (IList)Activator.CreateInstance(type);
			foreach (object item in items)
				list.Add(item);
			return list;
		}

		/// <summary>A new instance: by its parameterless constructor when it has one, else blank.</summary>
		internal static object New(Type type)
		{
			if (type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
				return Activator.CreateInstance(type, true);
			return RuntimeHelpers.GetUninitializedObject(type);
		}

		/// <summary>Copies the serialized fields of source into target (Instantiate).</summary>
		internal static void CopyInto(object source, object target, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo field in Of(source.GetType()))
				field.SetValue(target, Copy(field.GetValue(source), field.FieldType, map, 0));
		}

		private static object Copy(object value, Type type, Dictionary<Object, Object> map, int depth)
		{
			if (value == null || type.IsPrimitive || type.IsEnum || type == typeof(string))
				return value;
			Object engineObject = value as Object;
			if (engineObject != null)
			{
				Object copy;
				return map.TryGetValue(engineObject, out copy) ? copy : value;
			}
			if (depth >= 10)
				return value;
			Type element = ElementType(type);
			if (element != null)
			{
				var items = new List<object>();
				foreach (object item in (IEnumerable)value)
					items.Add(Copy(item, element, map, depth + 1));
				return MakeCollection(type, element, items);
			}
			object result = New(value.GetType());
			foreach (FieldInfo field in Of(value.GetType()))
				field.SetValue(result, Copy(field.GetValue(value), field.FieldType, map, depth + 1));
			return result;
		}
	}
}
