/*
 * The missions of the game and the campaign they form (MissionsData): difficulties (DifficultyLevel),
 * each a row of chapters (acts), each a row of missions; a chapter or mission opens when those
 * before it (its parents) are completed.
 */
using System.Collections.Generic;
using Shared.Meta;

namespace Shared.CommonData
{
	public interface IMissionsData
	{
		IEnumerable<IMissionInfo> Missions { get; }

		/// <summary>Null when no mission has the uid.</summary>
		IMissionInfo GetMission(string uid);

		/// <summary>Null when the campaign has no such difficulty.</summary>
		IDifficultyInfo GetDifficulty(DifficultyLevel level);

		IEnumerable<IDifficultyInfo> Difficulties { get; }

		/// <summary>Null when no chapter has the uid.</summary>
		IChapterInfo GetChapter(string uid);
	}

	public interface IDifficultyInfo
	{
		DifficultyLevel Level { get; }
		int ChaptersInfoCount { get; }

		/// <summary>The first chapter; null when it has none.</summary>
		IChapterInfo StartChapter { get; }

		IEnumerable<IChapterInfo> ChaptersInfo { get; }
	}

	public interface IChapterInfo
	{
		string Uid { get; }

		/// <summary>A localization key.</summary>
		string Name { get; }

		/// <summary>The battle type its missions are played as.</summary>
		BattleType Type { get; }

		IDifficultyInfo ParentDifficulty { get; }
		int IndexInDifficulty { get; }

		/// <summary>The chapter before it in its difficulty; null for the first.</summary>
		IChapterInfo PreviousChapter { get; }

		/// <summary>The chapters whose finish missions open this one (the previous one).</summary>
		IEnumerable<IChapterInfo> ParentChapters { get; }

		IEnumerable<IMissionInfo> MissionsInfo { get; }
		int MissionsCount { get; }
		IMissionInfo StartMission { get; }
		IMissionInfo FinishMission { get; }

		/// <summary>The mission at the index; null outside the chapter.</summary>
		IMissionInfo GetMission(int index);
	}
}
