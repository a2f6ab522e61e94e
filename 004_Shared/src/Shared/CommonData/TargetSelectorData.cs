/*
 * How an ability aims, as the client's input (HumanInput and its MicroAI) reads it from the
 * ability's slot: the units it takes as targets (of the classes given, which are also its one
 * priority, on the side given) or none (it aims at a point), and its range: the caster aims no
 * farther, and a tap without a direction aims the whole range ahead (AutoCastRange 1). It has no
 * area, aim joystick or special marker. The hero descriptions give it per ability (Descriptions.cs).
 */
using System.Collections.Generic;
using Shared.Battle;

namespace Shared.CommonData
{
	using Common = Shared.Battle.Common;

	public class TargetSelectorData : Common.ITargetSelectorData, Common.ITargetSelectorUnitData, Common.ITargetSelectorGeomData, Common.ITargetSelectorUIData
	{
		public TargetSelectorData(UnitClassType targets, Common.UnitSide side, float range)
		{
			ClassMask = new UnitClassValue(targets);
			Priorities = new[] { ClassMask };
			Targetable = targets != UnitClassType.Unknown;
			Side = side;
			Range = range;
		}

		public Common.ITargetSelectorUIData UIData { get { return this; } }
		public Common.ITargetSelectorGeomData GeomData { get { return this; } }
		public Common.ITargetSelectorUnitData UnitData { get { return this; } }
		public bool CollisionCorrection { get { return false; } }

		public UnitClassValue ClassMask { get; private set; }
		public Common.UnitSide Side { get; private set; }
		public IEnumerable<UnitClassValue> Priorities { get; private set; }
		public bool Targetable { get; private set; }
		public float AutoCastRange { get { return 1f; } }
		public float Range { get; private set; }
		public int HealthWeight { get { return 0; } }
		public int RangeWeight { get { return 0; } }

		public Common.AreaOfEffectType AreaOfEffectType { get { return Common.AreaOfEffectType.None; } }
		public float AreaOfTargetRadius { get { return 0f; } }
		public float AttackRange { get { return Range; } }
		public float MainAxisSize { get { return 0f; } }
		public float SecondaryAxisSize { get { return 0f; } }
		public float RadialOffset { get { return 0f; } }
		public float SectorAngle { get { return 0f; } }
		public bool WallRotateBy90 { get { return false; } }

		public ushort JoystickIconPrefabId { get { return 0; } }
		public ushort AreaOfTargetPrefabId { get { return 0; } }
		public ushort SelectorPrefabId { get { return 0; } }
		public float CircleAOERotationSpeed { get { return 0f; } }
		public bool UseMiniJoystick { get { return false; } }

		/// <summary>
		/// Not silenced, and the target within range: a living unit of the classes for an ability
		/// that targets units, else a point.
		/// </summary>
		public bool CheckTargetValidity(IWorldView world, BattleTopology topology, IUnit caster, UniversalTarget target, Time castTime, bool silence)
		{
			if (silence || caster == null || target.HasEntity != Targetable || target.Type == UniversalTarget.UniversalTargetType.None)
				return false;
			IUnit unit = target.HasEntity ? world.FindUnit(target.TargetAsEntity) : null;
			if (Targetable && (unit == null || !unit.IsAlive || !unit.ClassType.Matches(ClassMask, false)))
				return false;
			return (target.Position(world) - caster.Position).Magnitude() <= Range + (unit != null ? unit.Size : 0f);
		}
	}
}
