/*
 * The battle's units as the view shows them: which units are on the field, and the flying numbers
 * of their health changes (a loss in red, a heal in green over the unit), which last a second and
 * a half. Nothing is drawn: the texts flying now can be read.
 */
using System.Collections.Generic;
using Shared;
using Shared.Battle;
using Time = UnityEngine.Time;

namespace Client.Visual.Modules
{
    public class UnitsModule
    {
        private const float FLY_TIME = 1.5f;

        public struct FlyingText
        {
            public ID<IEntity> Unit;
            public string Text;
            public bool IsHeal;
            public float EndTime;
        }

        private readonly Dictionary<ID<IEntity>, IUnit> mUnits = new Dictionary<ID<IEntity>, IUnit>();
        private readonly List<FlyingText> mFlyingTexts = new List<FlyingText>();

        public IEnumerable<IUnit> Units { get { return mUnits.Values; } }

        /// <summary>The health changes flying now, oldest first.</summary>
        public IList<FlyingText> FlyingTexts
        {
            get
            {
                mFlyingTexts.RemoveAll(t => t.EndTime <= Time.time);
                return mFlyingTexts;
            }
        }

        public void AddUnit(IUnit unit)
        {
            mUnits[unit.Id] = unit;
        }

        public void RemoveUnit(ID<IEntity> id)
        {
            mUnits.Remove(id);
        }

        public void ShowFlyingChangeHp(Shared.Battle.Blueprints.HPChange data)
        {
            if (data.HPDelta == 0)
                return;
            mFlyingTexts.Add(new FlyingText
            {
                Unit = data.Target,
                Text = data.HPDelta > 0 ? "+" + data.HPDelta : data.HPDelta.ToString(),
                IsHeal = data.HPDelta > 0,
                EndTime = Time.time + FLY_TIME,
            });
        }
    }
}
