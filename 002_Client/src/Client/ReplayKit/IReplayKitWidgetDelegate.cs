/*
 * Receives main, play-pause and stop clicks and microphone and camera toggle changes.
 */
namespace Client.ReplayKit
{
    public interface IReplayKitWidgetDelegate
    {
        void OnMainButtonClick();
        void OnPlayPauseClick();
        void OnStopClick();
        void OnMicValueChanged(bool value);
        void OnCamValueChanged(bool value);
    }
}
