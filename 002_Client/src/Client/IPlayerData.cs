/*
 * The player's data the client keeps, each part a value that tells its listeners when the server
 * changes it: the account (PlayerInfo) and the common data (name, level, balance). The first
 * Facebook connect request shown is remembered.
 */
namespace Client
{
    public interface IPlayerData
    {
        IReadOnlyBindType<Client.Auth.PlayerInfo> PlayerInfo { get; }
        IReadOnlyBindType<Client.CoreLoop.CommonData> CommonData { get; }

        void HandleFirstFBRequestShow();
    }
}
