/*
 * Exposes quest descriptions. This Descriptions is the quests namespace's type, not the hero one.
 */
using Shared.Meta.ClientQuests;

namespace Client.UI
{
    public interface IQuestsDescriptionProvider
    {
        Descriptions QuestsDescription {get;}
    }
}
