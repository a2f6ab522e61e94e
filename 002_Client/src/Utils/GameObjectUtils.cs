/*
 * Unity helpers for destroying objects, for fetching or creating a singleton behaviour that
 * survives scene loads, and for copying one component's members onto another of the same type by
 * reflection.
 */
using JetBrains.Annotations;
using System;
using System.Reflection;
using UnityEngine;

namespace Utils
{
    public static class GameObjectUtils
    {
        public static void DestroyGameObject(GameObject gameObject)
        {
            // Application.isEditor is also true in the editor's play mode, so removal there is
            // immediate. Builds use Destroy, which defers removal to the end of the frame.
            if (Application.isEditor)
            {
                UnityEngine.Object.DestroyImmediate(gameObject);
            }
            else
            {
                UnityEngine.Object.Destroy(gameObject);
            }
        }

        public static T CreateOrGetSingletonBehaviour<T>(string name = null) where T : UnityEngine.MonoBehaviour
        {
            // An existing instance is returned as found and is not marked DontDestroyOnLoad; only
            // a newly created one is.
            var component = UnityEngine.Object.FindObjectOfType<T>();
            if (component == null)
            {
                if (string.IsNullOrEmpty(name))
                {
                    // A null or empty name falls back to T's class name.
                    name = typeof (T).Name;
                }
                var go = new GameObject(name, new[]{typeof(T)});
                component = go.GetComponent<T>();
                UnityEngine.Object.DontDestroyOnLoad(go);
            }
            return component;
        }

        public static void CopyComponentValues<T>([NotNull] T dst, [NotNull] T src) where T : UnityEngine.Component
        {
            var type = src.GetType();
            // The exact runtime types must match, so a subclass instance paired with a base
            // instance throws even though T allows both.
            if (dst.GetType() != type)
            {
                throw new ArgumentException("Component types mismatch.");
            }

            // DeclaredOnly limits copying to members declared on the runtime type itself;
            // inherited fields and properties are left unchanged.
            var bindingFlags = BindingFlags.Public |
                               BindingFlags.NonPublic |
                               BindingFlags.Instance |
                               BindingFlags.DeclaredOnly;

            // copy all properties
            var sProperties = type.GetProperties(bindingFlags);
            foreach (PropertyInfo prop in sProperties)
            {
                if (prop.CanWrite)
                {
                    // Only writable properties are copied, and reference values end up shared with
                    // src rather than cloned.
                    prop.SetValue(dst, prop.GetValue(src, null), null);
                }
            }

            // copy all fields
            var sFields = type.GetFields(bindingFlags);
            foreach (FieldInfo field in sFields)
            {
                // Fields are copied after properties, so any field a property setter wrote ends up
                // with src's field value anyway.
                field.SetValue(dst, field.GetValue(src));
            }
        }
    }
}
