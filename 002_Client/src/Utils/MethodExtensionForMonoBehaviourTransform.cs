using UnityEngine;

namespace Utils
{
	public static class MethodExtensionForMonoBehaviourTransform
	{
	    /// <summary>
	    /// The ?? test relies on the C# null check, which does not see Unity's overloaded null for
	    /// destroyed components.
	    /// </summary>
	    public static T GetOrAddComponent<T>(this Component comp) where T : Component
	    {
	        var component = comp.GetComponent<T>() ?? comp.gameObject.AddComponent<T>();

	        return component;
	    }

	    public static T GetOrAddComponent<T>(this GameObject go) where T : Component
	    {
	        var component = go.GetComponent<T>() ?? go.AddComponent<T>();

	        return component;
	    }
	}
}
