using UnityEngine;

namespace Utils
{
	public static class MethodExtensionForMonoBehaviourTransform
	{
	    /// <summary>
	    /// The test uses Unity's overloaded null check, which also covers destroyed components.
	    /// </summary>
	    public static T GetOrAddComponent<T>(this Component comp) where T : Component
	    {
	        var component = comp.GetComponent<T>();
	        if (component == null) component = comp.gameObject.AddComponent<T>();

	        return component;
	    }

	    public static T GetOrAddComponent<T>(this GameObject go) where T : Component
	    {
	        var component = go.GetComponent<T>();
	        if (component == null) component = go.AddComponent<T>();

	        return component;
	    }
	}
}
