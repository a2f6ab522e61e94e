/*
 * Handles using or buying a hero experience item, given its Id.
 */
namespace Client.UI
{
	public interface IHeroInfoExperiencePanelDelegate
	{
		void OnHeroExperienceItemUse(int itemID, System.Action<int> callback);
		void OnHeroExperienceItemBuy(int itemID);
	}
}
