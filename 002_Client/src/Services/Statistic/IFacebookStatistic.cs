/*
 * Reports Facebook connect attempts and friend invite flows as begin and end pairs, with the end
 * calls carrying a status.
 */
namespace Services.Statistic
{
    public interface IFacebookStatistic
    {
        void BeginConnect(int countNumber);
        void EndConnect(bool status, string email, string fbId);

        void BeginFriendsInvite();
        void EndFriendsInvite(bool status, string extraData, int invitesCount);
    }
}
