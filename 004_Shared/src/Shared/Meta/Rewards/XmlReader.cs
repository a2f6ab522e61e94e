/*
 * Reads a quest's reward from its storage folder: a Resources folder with Gems, Coins, Uncom and
 * Rare amounts, and HeroExperience folders each naming a hero and its experience.
 */
using System.Collections.Generic;

namespace Shared.Meta.Rewards
{
	public static class XmlReader
	{
		/// <summary>
		/// The reward in the named subfolder, or null when the folder has none.
		/// </summary>
		public static Reward ReadReward(StorageFolder parent, string folderName)
		{
			var folder = parent.GetFolder(folderName);
			if (folder == null)
				return null;

			var reward = new Reward();
			var resources = folder.GetFolder(Quests.Common.XmlQuestsReader.QUEST_FOLDER_REWARD_RESOURCES);
			if (resources != null)
				reward.resources = new Currencies(
					resources.GetItemAsInt(Quests.Common.XmlQuestsReader.QUEST_REWARD_GEMS),
					resources.GetItemAsInt(Quests.Common.XmlQuestsReader.QUEST_REWARD_COINS),
					resources.GetItemAsInt(Quests.Common.XmlQuestsReader.QUEST_REWARD_UNCOM),
					resources.GetItemAsInt(Quests.Common.XmlQuestsReader.QUEST_REWARD_RARE));

			var experiences = new List<Reward.Experience>();
			foreach (StorageItem item in folder.Items)
			{
				var heroFolder = item as StorageFolder;
				if (heroFolder != null && heroFolder.Name == Quests.Common.XmlQuestsReader.QUEST_FOLDER_REWARD_HERO_EXPERIENCE)
					experiences.Add(new Reward.Experience(
						(short)heroFolder.GetItemAsInt(Quests.Common.XmlQuestsReader.QUEST_REWARD_HERO_ID),
						heroFolder.GetItemAsInt(Quests.Common.XmlQuestsReader.QUEST_REWARD_EXPERIENCE)));
			}
			if (experiences.Count > 0)
				reward.experiences = experiences.ToArray();
			return reward;
		}
	}
}
