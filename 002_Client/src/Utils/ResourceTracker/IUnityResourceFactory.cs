/*
 * Builds an AnyResource from Unity objects with one overload per type. Overloads bind by static
 * type, so an Object-typed variable always uses the general overload.
 */
using UnityEngine;

namespace Utils.ResourceTracker {
internal interface IUnityResourceFactory
{
	AnyResource	Construct(UnityEngine.Object obj);
	AnyResource	Construct(Mesh obj);
	AnyResource	Construct(Texture obj);

	AnyResource	Construct(Animation obj);
	AnyResource	Construct(Material obj);
	AnyResource	Construct(Texture2D obj);
}
}
