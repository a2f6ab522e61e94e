/*
 * Marker attribute with no members, for classes and interfaces, allowed once per target.
 */
using UnityEngine;
using System;

[AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, AllowMultiple = false)]
public class NullableObjectAttribute: Attribute
{
	public NullableObjectAttribute()
	{
	}
}
