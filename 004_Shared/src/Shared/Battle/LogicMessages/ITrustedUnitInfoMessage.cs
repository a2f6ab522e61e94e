/*
 * Combat statistics of one unit, keyed by its entity ID. All values are floats: health
 * regeneration, armor and magic resistance, life steal, spell vamp, tenacity, ability power and
 * attack damage, both penetrations, critical strike chance and damage, and cooldown reduction.
 */
using System.Xml.Serialization;

namespace Shared.Battle.LogicMessages
{
	public interface ITrustedUnitInfoMessage
	{
		ID<IEntity> UnitId { get; }

		float HealthRegeneration { get; }

		float Armor { get; }

		float MagicResistance { get; }

		float LifeSteal { get; }

		float SpellVamp { get; }

		float Tenacity { get; }

		float AbilityPower { get; }

		float AttackDamage { get; }

		float MagicPenetration { get; }

		float ArmorPenetration { get; }

		float CriticalStrikeChance { get; }

		float CriticalStrikeDamage { get; }

		float CooldownReduction { get; }
	}
}
