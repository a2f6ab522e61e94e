/*
 * An entity that names its own type, so that a reader can create it again from the name alone:
 * sets, and the items of lists. The type id is the class's full name. Create makes an entity
 * from a type id; the type must derive from TypedDataEntity, not be abstract, and have a
 * parameterless constructor, which may be non-public. FinishDeserialization runs once a reader
 * has filled the entity; when the entity is an IDataFormatUpdater, it then calls UpdateDataFormat
 * so that data saved in an older form can be brought up to date.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using AbstractDataSerializerView;
using AbstractDataUIView;

namespace AbstractData
{
    public abstract class TypedDataEntity : DataEntity, ITypedDataEntity, ITypedDataEntityUI
    {
        private static readonly Dictionary<string, Type> mTypesById = new Dictionary<string, Type>();

        public string TypeId
        {
            get { return GetType().FullName; }
        }

        public virtual void FinishDeserialization()
        {
            var updater = this as IDataFormatUpdater;
            if (updater != null)
            {
                updater.UpdateDataFormat();
            }
        }

        /// <summary>
        /// Null, with an error logged, when the type id names no type that can be created.
        /// </summary>
        public static TypedDataEntity Create(string typeId)
        {
            Type type = FindType(typeId);
            if (type == null)
            {
                Log.e("No data type can be created for type id '{0}'", typeId);
                return null;
            }

            return (TypedDataEntity)Activator.CreateInstance(type, true);
        }

        /// <summary>
        /// Looks in this assembly and the core library first, then in every loaded assembly.
        /// Answers, null included, are cached.
        /// </summary>
        internal static Type FindType(string typeId)
        {
            if (string.IsNullOrEmpty(typeId))
            {
                return null;
            }

            lock (mTypesById)
            {
                Type type;
                if (mTypesById.TryGetValue(typeId, out type))
                {
                    return type;
                }

                type = System.Type.GetType(typeId);
                if (type == null)
                {
                    foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                    {
                        type = assembly.GetType(typeId);
                        if (type != null)
                        {
                            break;
                        }
                    }
                }

                if (type != null && !IsCreatable(type))
                {
                    type = null;
                }

                mTypesById[typeId] = type;
                return type;
            }
        }

        internal static bool IsCreatable(Type type)
        {
            return typeof(TypedDataEntity).IsAssignableFrom(type)
                && !type.IsAbstract
                && !type.ContainsGenericParameters
                && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null) != null;
        }
    }
}
