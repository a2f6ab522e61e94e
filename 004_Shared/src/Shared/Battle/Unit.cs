using System;
using Geom2d;
using Shared.Battle.Components;
using Shared.CommonData;

namespace Shared.Battle {
	[Flags]
	public enum UnitClassType : byte {
		Unknown			= 0,
		Hero			= 1 << 0,
		Minion			= 1 << 1,
		Tower			= 1 << 2,
		Neutral			= 1 << 3,
		Summoned		= 1 << 4,
		Glyph			= 1 << 5,
		Corpse			= 1 << 6,
		Supervisor		= 1 << 7,

		// The class masks the client's auto-attack search takes: Structure, its usual search, is
		// every unit but buildings; Base, used once the player locked onto a tower, adds them.
		Structure		= Hero | Minion | Neutral | Summoned,
		Base			= Structure | Tower,

		// Names the client's HUD gives two of the classes: the neutral elder monsters and the
		// buildings (towers and bases).
		Elder			= Neutral,
		Building		= Tower,
	}

	[Flags]
	public enum UnitClassMask : byte {
		Unknown = 0,

		DeadHero = (byte)(UnitClassType.Corpse | UnitClassType.Hero),
		DeadMinion = Unknown,
		DeadTower = Unknown,
		DeadNeutral = Unknown,
		DeadSummoned = Unknown,
		DeadGlyph = Unknown,

		Unit = (byte)(UnitClassType.Hero | UnitClassType.Minion | UnitClassType.Tower | UnitClassType.Neutral | UnitClassType.Summoned),
		UnitNotBuilding = (byte)(UnitClassType.Hero | UnitClassType.Minion | UnitClassType.Neutral | UnitClassType.Summoned),
		IgnoreBush = (byte)(UnitClassType.Minion | UnitClassType.Neutral | UnitClassType.Summoned | UnitClassType.Glyph),
		Unmovable = (byte)(UnitClassType.Tower | UnitClassType.Glyph),

		NotAUnit = (byte)(UnitClassType.Glyph | UnitClassType.Supervisor),
		Dead = (byte)UnitClassType.Corpse,
		PseudoUnit = NotAUnit | Dead,

		// The HUD's names: any hero, and the life status it watches (a dead hero).
		Hero = (byte)UnitClassType.Hero,
		UnitLifeStatus = DeadHero,
	}

	//--------------------------Unit---------------------------//
	public enum UnitAnimState : byte {
		Idle = 0,
		Runing,
		Dead,
		Revive,
		InCustomAnimation
	}

	public interface IUnit : IEntity {
		bool IsAlive { get; }

		BattleTopology.PlayerRole Role { get; }

		UnitClassValue ClassType { get; }
		short DescriptionId { get; }
		short SkinId { get; }

		UnitAnimState State { get; }
		string AnimationName { get; }
		Single AnimationSpeed { get; }

		int MaxHealth { get; }
		int Health { get; }
		int Shield { get; }
		float Speed { get; }
		float AttackSpeed { get; }
		float Size { get; }
		float VisibilityRadius { get; }

		IAbilitySet AbilitySet { get; }

		IUnitParams UnitParams { get; }

		IActiveRunes ActiveRunes { get; }

		IUnitEquipment Equipment { get; }

		Components.IAggroComponent Aggro { get; }
		TimeSpan CurrentIdlePeriod { get; }

		bool CanBeTargetFor(BattleTopology.PlayerRole role);

		bool IsInBush { get; }
		bool IsControlledBy(BattleTopology.PlayerRole role);
	}
}
