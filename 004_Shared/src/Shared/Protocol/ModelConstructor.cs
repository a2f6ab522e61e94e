/*
 * Three IModelConstructor implementations that create empty model instances: one calls new T(),
 * one takes T from ObjectPool, and one finds a public parameterless constructor by reflection. In
 * all three, FromType and ToType are the same type and Construct(src) returns src unchanged, so no
 * conversion takes place.
 */
using Utils;
using System;
using UT;
using Shared.BinarySerializer;
using Shared.Pool;

namespace Shared.Protocol
{
    public class TypedModelConstructor<T> : IModelConstructor where T:IDataStruct,new()
    {
        /// <summary>
        /// Static per closed generic type, so each T caches its own Type object.
        /// </summary>
        static System.Type mType = typeof(T);
        #region IModelConstructor Members

        System.Type IModelConstructor.FromType
        {
            get { return mType; }
        }

        System.Type IModelConstructor.ToType
        {
            get { return mType; }
        }

        object IModelConstructor.Construct()
        {
            return new T();
        }

        object IModelConstructor.Construct(object src)
        {
            return src;
        }

        #endregion
    }

    public class TypedModelConstructorWithPool<T> : IModelConstructor where T : class, IDataStruct, ICollectable, new()
    {
        static Type mType = typeof(T);

        #region IModelConstructor Members

        Type IModelConstructor.FromType
        {
            get { return TypedModelConstructorWithPool<T>.mType; }
        }

        Type IModelConstructor.ToType
        {
            get { return TypedModelConstructorWithPool<T>.mType; }
        }

        object IModelConstructor.Construct()
        {
            // Instances come from ObjectPool<T> instead of new, so they can be given back with
            // ObjectPool<T>.Free.
            return ObjectPool<T>.Allocate();
        }

        object IModelConstructor.Construct(object src)
        {
            return src;
        }

        #endregion
    }

    public class ModelConstructor : IModelConstructor
    {
        private Type mType;
        private System.Reflection.ConstructorInfo mConstructor;
        private static readonly System.Type[] mTypeList = new System.Type[] { };
        private static readonly object[] mParamList = new object[] { };

        public ModelConstructor(Type type)
        {
            mType = type;
            // An empty type array asks for a public parameterless instance constructor. When the
            // type has none, GetConstructor returns null and Construct then fails with a
            // NullReferenceException.
            mConstructor = type.GetConstructor(mTypeList);
        }

        #region IModelConstructor Members

        System.Type IModelConstructor.FromType
        {
            get { return mType; }
        }

        System.Type IModelConstructor.ToType
        {
            get { return mType; }
        }

        object IModelConstructor.Construct()
        {
            return mConstructor.Invoke(mParamList);
        }

        object IModelConstructor.Construct(object src)
        {
            return src;
        }

        #endregion
    }
}
