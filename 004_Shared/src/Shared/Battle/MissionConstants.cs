/*
 * The tuning of one mission as the map data holds it; see IMissionConstants for each value.
 * WeightTable turns a measure (a target's health share, its distance) into the weight the AI
 * gives it when choosing targets: a list of points sorted by measure, read by straight-line
 * interpolation between them and held flat beyond the first and the last.
 */
using System;
using System.Collections.Generic;

namespace Shared.Battle
{
	public class MissionConstants : IMissionConstants
	{
		public class WeightTable
		{
			public struct Point
			{
				public float Value;
				public float Weight;

				public Point(float value, float weight)
				{
					Value = value;
					Weight = weight;
				}
			}

			private readonly Point[] mPoints;

			public WeightTable()
			{
				mPoints = new Point[0];
			}

			public WeightTable(IEnumerable<Point> points)
			{
				var list = new List<Point>(points);
				list.Sort((a, b) => a.Value.CompareTo(b.Value));
				mPoints = list.ToArray();
			}

			public int Count { get { return mPoints.Length; } }

			public Point this[int index] { get { return mPoints[index]; } }

			/// <summary>
			/// 0 for an empty table.
			/// </summary>
			public float GetWeight(float value)
			{
				if (mPoints.Length == 0)
					return 0f;
				if (value <= mPoints[0].Value)
					return mPoints[0].Weight;
				for (int i = 1; i < mPoints.Length; ++i)
				{
					var next = mPoints[i];
					if (value <= next.Value)
					{
						var prev = mPoints[i - 1];
						var span = next.Value - prev.Value;
						if (span <= 0f)
							return next.Weight;
						return prev.Weight + (next.Weight - prev.Weight) * (value - prev.Value) / span;
					}
				}
				return mPoints[mPoints.Length - 1].Weight;
			}
		}

		public MissionConstants()
		{
			HealthPriorityWeightTable = new WeightTable();
			DistancePriorityWeightTable = new WeightTable();
		}

		public DeltaTime TimedExperienceTimeout { get; set; }
		public int TimedExperienceValue { get; set; }
		public float HeroKillBallanceCoefficient { get; set; }
		public DeltaTime AssistanceTimeToKill { get; set; }
		public DeltaTime IndirectAssistanceTimeToKill { get; set; }
		public float AssistanceRadiusToGiveExp { get; set; }
		public float StandartSpeed { get; set; }
		public DeltaTime InBushHideOffset { get; set; }
		public WeightTable HealthPriorityWeightTable { get; set; }
		public WeightTable DistancePriorityWeightTable { get; set; }
		public DeltaTime AiActivationStartBatlleTime { get; set; }
		public DeltaTime BotsAiActivationStartBatlleTime { get; set; }
		public DeltaTime AiActivationDisconnectTime { get; set; }
		public DeltaTime ShortDPSCounter { get; set; }
		public DeltaTime LongDPSCounter { get; set; }
		public DeltaTime PlayersCheckPeriod { get; set; }
		public DeltaTime PlayersInactivityPeriod { get; set; }
		public ITeamProgress TeamProgress { get; set; }
		public ISerialKillingExpCoefficients SerialKilling { get; set; }
	}
}
