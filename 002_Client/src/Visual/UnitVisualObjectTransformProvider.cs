/*
 * Small visual contracts: a write-only visibility setter, a read-only position and rotation
 * source, and unit roles.
 */
using UnityEngine;

namespace Visual
{
	public interface ISetVisibility
	{
		bool Visible { set; }
	}
	public interface IVisualObjectTransformProvider
	{
		Vector3 Position  { get; }
		Quaternion Rotation	{ get; }
	}

	public enum UnitRole
	{
		Enemy,
		Ally,
		Player,
	}
}
