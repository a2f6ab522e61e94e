/*
 * Gives one access point to the running meta-game services: mail, avatar frames, battle items,
 * reports, offers and sparks.
 */
using Client;
using Meta.BattleItems;
using Meta.Mail;
using Meta.Sparks;
using MetaGame;
using Reports;

namespace Meta.MetaContext
{
    public interface IMetaContext
    {
        MailService MailService { get; }
        AvatarFrames AvatarFrames { get; }
        IBattleItemsService BattleItems { get; }
        ReportManager ReportManager { get; }
        IOffersService Offers { get; }
        ISparksService Sparks { get; }
    }
}
