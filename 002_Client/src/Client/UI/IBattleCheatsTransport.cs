/*
 * Sends a cheat command given as a string.
 */
namespace Client.UI
{
    public interface IBattleCheatsTransport
    {
        void SendCheat(string cheat);
    }
}
