/*
 * Sends a unit's combat attributes in compact form: each float goes out only when it is nonzero,
 * and a short in front says which floats follow. Constuct takes a pooled instance and sets the
 * unit id, and the setters fill the attributes. Serialize writes or reads them, and Collect puts
 * every float back to zero and the id back to Invalid. GetChangeFlags builds the mask on the
 * writer, and SerializeData walks the same flag order on both ends.
 */
using Shared.BinarySerializer;
using Shared.Pool;

namespace Shared.Battle.LogicMessages
{
  public sealed class TrustedUnitInfoMessage : LogicMessage, ITrustedUnitInfoMessage
  {
    /// <summary>
    /// Each flag doubles the previous one, giving bits 1, 2, 4 and so on up to 4096 for the
    /// thirteenth. All of them fit in a short, and each bit maps to one float below.
    /// </summary>
    public const short HEALTH_REGENERATION_FLAG = 1;
    public const short ARMOR_FLAG = 2 * HEALTH_REGENERATION_FLAG;
    public const short MAGIC_RESISTANCE_FLAG = 2 * ARMOR_FLAG;
    public const short LIFE_STEAL_FLAG = 2 * MAGIC_RESISTANCE_FLAG;
    public const short SPELL_VAMP_FLAG = 2 * LIFE_STEAL_FLAG;
    public const short TENACITY_FLAG = 2 * SPELL_VAMP_FLAG;
    public const short ABILITY_POWER_FLAG = 2 * TENACITY_FLAG;
    public const short ATTACK_DAMAGE_FLAG = 2 * ABILITY_POWER_FLAG;
    public const short MAGIC_PENETRATION_FLAG = 2 * ATTACK_DAMAGE_FLAG;
    public const short ARMOR_PENETRATION_FLAG = 2 * MAGIC_PENETRATION_FLAG;
    public const short CRITICAL_STRIKE_CHANCE_FLAG = 2 * ARMOR_PENETRATION_FLAG;
    public const short CRITICAL_STRIKE_DAMAGE_FLAG = 2 * CRITICAL_STRIKE_CHANCE_FLAG;
    public const short COOLDOWN_REDUCTION_FLAG = 2 * CRITICAL_STRIKE_DAMAGE_FLAG;

    /// <summary>
    /// Every attribute starts at zero, which is also the value that is never sent.
    /// </summary>
    private float mHealthRegeneration = 0f;
    private float mArmor = 0f;
    private float mMagicResistance = 0f;
    private float mLifeSteal = 0f;
    private float mSpellVamp = 0f;
    private float mTenacity = 0f;
    private float mAbilityPower = 0f;
    private float mAttackDamage = 0f;
    private float mMagicPenetration = 0f;
    private float mArmorPenetration = 0f;
    private float mCriticalStrikeChance = 0f;
    private float mCriticalStrikeDamage = 0f;
    private float mCooldownReduction = 0f;
    /// <summary>
    /// Stays Invalid until Constuct sets a real id.
    /// </summary>
    private ID<IEntity> mUnitId = ID<IEntity>.Invalid;

    public TrustedUnitInfoMessage()
      : base()
    {
    }

    /// <summary>
    /// True when any bit of mask is set in flags.
    /// </summary>
    private static bool HasFlag(short flags, short mask) { return (flags & mask) != 0; }
    /// <summary>
    /// Ors the mask in. The cast back to short is needed because | on two shorts yields an int.
    /// </summary>
    private static short SetFlags(short flags, short mask) { return (short)(flags | mask); }

    public ID<IEntity> UnitId
    {
      get { return mUnitId; }
    }

    public float HealthRegeneration
    {
      set { mHealthRegeneration = value; }
      get { return mHealthRegeneration; }
    }

    public float Armor
    {
      set { mArmor = value; }
      get { return mArmor; }
    }

    public float MagicResistance
    {
      set { mMagicResistance = value; }
      get { return mMagicResistance; }
    }

    public float LifeSteal
    {
      set { mLifeSteal = value; }
      get { return mLifeSteal; }
    }

    public float SpellVamp
    {
      set { mSpellVamp = value; }
      get { return mSpellVamp; }
    }

    public float Tenacity
    {
      set { mTenacity = value; }
      get { return mTenacity; }
    }

    public float AbilityPower
    {
      set { mAbilityPower = value; }
      get { return mAbilityPower; }
    }

    public float AttackDamage
    {
      set { mAttackDamage = value; }
      get { return mAttackDamage; }
    }

    public float MagicPenetration
    {
      set { mMagicPenetration = value; }
      get { return mMagicPenetration; }
    }

    public float ArmorPenetration
    {
      set { mArmorPenetration = value; }
      get { return mArmorPenetration; }
    }

    public float CriticalStrikeChance
    {
      set { mCriticalStrikeChance = value; }
      get { return mCriticalStrikeChance; }
    }

    public float CriticalStrikeDamage
    {
      set { mCriticalStrikeDamage = value; }
      get { return mCriticalStrikeDamage; }
    }

    public float CooldownReduction
    {
      set { mCooldownReduction = value; }
      get { return mCooldownReduction; }
    }

    /// <summary>
    /// Sets only the id. The attributes are filled through the setters afterwards.
    /// </summary>
    public static TrustedUnitInfoMessage Constuct(ID<IEntity> unitId)
    {
      var msg = ObjectPool<TrustedUnitInfoMessage>.Allocate();
      msg.mUnitId = unitId;
      return msg;
    }

    /// <summary>
    /// Restores the same defaults the field initializers give, so a reused instance holds no
    /// earlier unit's values.
    /// </summary>
    protected override void Collect()
    {
      base.Collect();

      mUnitId = ID<IEntity>.Invalid;
      mHealthRegeneration = 0f;
      mArmor = 0f;
      mMagicResistance = 0f;
      mLifeSteal = 0f;
      mSpellVamp = 0f;
      mTenacity = 0f;
      mAbilityPower = 0f;
      mAttackDamage = 0f;
      mMagicPenetration = 0f;
      mArmorPenetration = 0f;
      mCriticalStrikeChance = 0f;
      mCriticalStrikeDamage = 0f;
      mCooldownReduction = 0f;
    }

    public override bool Serialize(IBinarySerializer dst)
    {
      // The unit id comes first, before the flag mask.
      dst.Add(ref mUnitId);

      // Only the writer computes the mask. A reader starts at 0 and gets the real mask from the
      // stream on the next Add.
      short changeFlags = 0;
      if (!dst.isReader())
        changeFlags = GetChangeFlags();
      dst.Add(ref changeFlags);

      // Fields whose bit is clear are neither written nor read, so on a reader they keep whatever
      // the instance held, which is zero after Collect.
      SerializeData(changeFlags, dst);

      return true;
    }

    /// <summary>
    /// The checks run in the same fixed flag order for writing and for reading, and reordering them
    /// on one side would shift every float after it. For example, Armor 5 and Tenacity 0.3 give
    /// mask 2 | 32 = 34, so just two floats follow, Armor and then Tenacity.
    /// </summary>
    private void SerializeData(short changeFlags, IBinarySerializer dst)
    {
      if (HasFlag(changeFlags, HEALTH_REGENERATION_FLAG))
        dst.Add(ref mHealthRegeneration);
      if (HasFlag(changeFlags, ARMOR_FLAG))
        dst.Add(ref mArmor);
      if (HasFlag(changeFlags, MAGIC_RESISTANCE_FLAG))
        dst.Add(ref mMagicResistance);
      if (HasFlag(changeFlags, LIFE_STEAL_FLAG))
        dst.Add(ref mLifeSteal);
      if (HasFlag(changeFlags, SPELL_VAMP_FLAG))
        dst.Add(ref mSpellVamp);
      if (HasFlag(changeFlags, TENACITY_FLAG))
        dst.Add(ref mTenacity);
      if (HasFlag(changeFlags, ABILITY_POWER_FLAG))
        dst.Add(ref mAbilityPower);
      if (HasFlag(changeFlags, ATTACK_DAMAGE_FLAG))
        dst.Add(ref mAttackDamage);
      if (HasFlag(changeFlags, MAGIC_PENETRATION_FLAG))
        dst.Add(ref mMagicPenetration);
      if (HasFlag(changeFlags, ARMOR_PENETRATION_FLAG))
        dst.Add(ref mArmorPenetration);
      if (HasFlag(changeFlags, CRITICAL_STRIKE_CHANCE_FLAG))
        dst.Add(ref mCriticalStrikeChance);
      if (HasFlag(changeFlags, CRITICAL_STRIKE_DAMAGE_FLAG))
        dst.Add(ref mCriticalStrikeDamage);
      if (HasFlag(changeFlags, COOLDOWN_REDUCTION_FLAG))
        dst.Add(ref mCooldownReduction);
    }

    /// <summary>
    /// A field is flagged only when it is exactly nonzero, so negative values are sent but a value
    /// of exactly 0 never is. The receiver then keeps its own value for that field.
    /// </summary>
    private short GetChangeFlags()
    {
      short changeFlags = 0;
      if (mHealthRegeneration != 0f)
        changeFlags = SetFlags(changeFlags, HEALTH_REGENERATION_FLAG);
      if (mArmor != 0f)
        changeFlags = SetFlags(changeFlags, ARMOR_FLAG);
      if (mMagicResistance != 0f)
        changeFlags = SetFlags(changeFlags, MAGIC_RESISTANCE_FLAG);
      if (mLifeSteal != 0f)
        changeFlags = SetFlags(changeFlags, LIFE_STEAL_FLAG);
      if (mSpellVamp != 0f)
        changeFlags = SetFlags(changeFlags, SPELL_VAMP_FLAG);
      if (mTenacity != 0f)
        changeFlags = SetFlags(changeFlags, TENACITY_FLAG);
      if (mAbilityPower != 0f)
        changeFlags = SetFlags(changeFlags, ABILITY_POWER_FLAG);
      if (mAttackDamage != 0f)
        changeFlags = SetFlags(changeFlags, ATTACK_DAMAGE_FLAG);
      if (mMagicPenetration != 0f)
        changeFlags = SetFlags(changeFlags, MAGIC_PENETRATION_FLAG);
      if (mArmorPenetration != 0f)
        changeFlags = SetFlags(changeFlags, ARMOR_PENETRATION_FLAG);
      if (mCriticalStrikeChance != 0f)
        changeFlags = SetFlags(changeFlags, CRITICAL_STRIKE_CHANCE_FLAG);
      if (mCriticalStrikeDamage != 0f)
        changeFlags = SetFlags(changeFlags, CRITICAL_STRIKE_DAMAGE_FLAG);
      if (mCooldownReduction != 0f)
        changeFlags = SetFlags(changeFlags, COOLDOWN_REDUCTION_FLAG);
      return changeFlags;
    }
  }
}
