/*
 * Callbacks for node errors and cancel, progress changes, and location or ping data becoming
 * available.
 */
namespace Client.Matchmaking
{
    public interface IGeoNodesDelegate
    {
        void OnError();
        void OnCancel();
        void OnDataByLocationAvailable();
        void OnDataByPingAvailable();
        void OnProgressChanged();
    }
}
