/*
 * Creates protocol models for the binary serializer. Every model index names one concrete
 * IDataStruct type of this assembly; the table is the list of those types ordered by full name,
 * so a writer and a reader built from the same code agree on it. A model type may be extended:
 * its constructor is then replaced, so that reading it yields the extending type (the battle
 * client registers its message wrappers so). Pooled models (ICollectable) come from their pool.
 * A box (a ModelBox<T>, such as those wrappers or the client's commands) writes the model it holds,
 * so it is written under the index of that model: the other side reads the model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Shared.BinarySerializer;
using Shared.Pool;

namespace Shared.Protocol
{
	public class ModelFactory : IDataStructFactory
	{
		private static readonly Type[] mModels;
		private static readonly Dictionary<Type, int> mModelIndexes = new Dictionary<Type, int>();
		private static readonly Dictionary<Type, IModelConstructor> mConstructors = new Dictionary<Type, IModelConstructor>();
		private static readonly Dictionary<Type, Type> mWrittenAs = new Dictionary<Type, Type>();

		static ModelFactory()
		{
			mModels = typeof(ModelFactory).Assembly.GetTypes()
				.Where(t => typeof(IDataStruct).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface && !t.ContainsGenericParameters)
				.OrderBy(t => t.FullName, StringComparer.Ordinal)
				.ToArray();
			for (int i = 0; i < mModels.Length; i++)
				mModelIndexes.Add(mModels[i], i);
		}

		public ModelFactory()
		{
		}

		/// <summary>
		/// Makes the constructor the one for its FromType.
		/// </summary>
		public static void Extend(IModelConstructor constructor)
		{
			lock (mConstructors)
				mConstructors[constructor.FromType] = constructor;
		}

		/// <summary>
		/// The constructor for the type: the one it was extended with, else one that makes the type
		/// itself; null for a type without a parameterless constructor.
		/// </summary>
		public static IModelConstructor FindConstructor(Type type)
		{
			lock (mConstructors)
			{
				IModelConstructor constructor;
				if (!mConstructors.TryGetValue(type, out constructor))
				{
					constructor = CreateConstructor(type);
					mConstructors.Add(type, constructor);
				}
				return constructor;
			}
		}

		private static IModelConstructor CreateConstructor(Type type)
		{
			if (type.IsAbstract || type.IsInterface || (!type.IsValueType && type.GetConstructor(Type.EmptyTypes) == null))
				return null;
			if (typeof(ICollectable).IsAssignableFrom(type) && !type.IsValueType)
				return (IModelConstructor)Activator.CreateInstance(typeof(TypedModelConstructorWithPool<>).MakeGenericType(type));
			return new ModelConstructor(type);
		}

		bool IDataStructFactory.SerialiseModelIndex()
		{
			return true;
		}

		int? IDataStructFactory.GetIndexForModel(Type modelType)
		{
			int index;
			if (mModelIndexes.TryGetValue(WrittenAs(modelType), out index))
				return index;
			return null;
		}

		/// <summary>
		/// The model a box holds for a ModelBox type, else the type itself.
		/// </summary>
		private static Type WrittenAs(Type type)
		{
			lock (mWrittenAs)
			{
				Type result;
				if (!mWrittenAs.TryGetValue(type, out result))
				{
					result = type;
					for (var t = type; t != null; t = t.BaseType)
					{
						if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(ModelBox<>))
						{
							result = t.GetGenericArguments()[0];
							break;
						}
					}
					mWrittenAs.Add(type, result);
				}
				return result;
			}
		}

		object IDataStructFactory.CreateDataStruct(int modelIndex)
		{
			if (modelIndex < 0 || modelIndex >= mModels.Length)
				return null;
			return Create(mModels[modelIndex]);
		}

		object IDataStructFactory.CreateDataStruct(Type modelType)
		{
			return Create(modelType);
		}

		private static object Create(Type type)
		{
			var constructor = FindConstructor(type);
			return constructor != null ? constructor.Construct() : null;
		}
	}
}
