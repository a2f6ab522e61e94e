/*
 * Describes a player's hero. HeroSkin records one skin; Hero extends LevelData with ids, equipment
 * levels, the previous level data and its skins; Heroes wraps a Hero array. Hero writes its
 * LevelData fields first, then its own fields, with OldLevelData and Skins as nested structures.
 */
using System;
using Shared.BinarySerializer;

namespace Shared.Protocol.PlayerContext
{
    public class HeroSkin : IDataStruct
    {
        public short SkinId;
        public int ActiveUntil;
        public bool IsSelected;

        public HeroSkin()
        {
        }

        public HeroSkin(short skinId)
        {
            this.SkinId = skinId;
        }

        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref SkinId);
            dst.Add(ref ActiveUntil);
            dst.Add(ref IsSelected);
            return true;
        }
    }

    public class Hero : LevelData
    {
        public short Id;
        public short RunesLevel;
        public byte[] EquipmentLevels;
        public LevelData OldLevelData;
        public HeroSkin[] Skins;
        
        public Hero()
        {
        }

        /// <summary>
        /// OldLevelData and Skins are left null by this constructor.
        /// </summary>
        public Hero(short id, short level, short runesLevel, byte[] equipmentLevels, int experience, int experienceStartLevel, int experienceEndLevel) : base(level, experience, experienceStartLevel, experienceEndLevel)
        {
            this.Id = id;
            this.RunesLevel = runesLevel;
            this.EquipmentLevels = equipmentLevels;
        }

        public override bool Serialize(IBinarySerializer dst)
        {
            if (!base.Serialize(dst))
            {
                return false;
            }

            dst.Add(ref Id);
            dst.Add(ref RunesLevel);
            dst.Add(ref EquipmentLevels);
            dst.Add<LevelData>(ref OldLevelData);
            dst.Add<HeroSkin>(ref Skins);

            return true;
        }

        public float Progress
        {
            get
            {
                Log.d("Progress for {0}", this);

                // Progress is the fraction of the current level's span already earned: start 100,
                // end 200 and Experience 150 give 0.5.
                int experience = ExperienceEndLevel - ExperienceStartLevel;

                // A zero span would divide by zero, so the level is reported as complete.
                if (experience == 0)
                {
                    return 1.0f;
                }

                // Casting Experience to float first makes the division fractional rather than
                // integer.
                return ((float) Experience - ExperienceStartLevel) / experience;
            }
        }

        public override string ToString()
        {
            // Only the first three equipment levels are printed.
            return string.Format(
                "[Hero] ID = {0}; Level = {1}; Runes Level = {2}; Experience = {3}; ExperienceStartLevel = {4}; ExperienceEndLevel = {5}, Equipment = [{6}, {7}, {8}]",
                Id, Level, RunesLevel, Experience, ExperienceStartLevel, ExperienceEndLevel, EquipmentLevelAt(0),
                EquipmentLevelAt(1), EquipmentLevelAt(2));
        }

        private byte EquipmentLevelAt(int index)
        {
            // Missing arrays and indexes past the end read as level 0, so ToString can print three
            // slots even for shorter arrays.
            return EquipmentLevels != null && index < EquipmentLevels.Length ? EquipmentLevels[index] : (byte) 0;
        }
    }

    public class Heroes : ArrayOf<Hero>
    {
        public Heroes()
        {
        }

        public Heroes(Hero[] items) : base(items)
        {
        }

        public override string ToString()
        {
            return string.Format("[Heroes] {0}", base.ToString());
        }
    }
}
