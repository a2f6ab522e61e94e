/*
 * Shows either the victory or the defeat text and posts the matching announcement and background
 * sound events on this object.
 */
using UnityEngine;

namespace Client
{
    public class WinLose : MonoBehaviour
    {
        public Transform VictoryText;
        public Transform DefeatText;

        public void SetResult(bool win)
        {
            // Setting both flags from win leaves exactly one of the two texts active.
            VictoryText.gameObject.SetActive(win);
            DefeatText.gameObject.SetActive(!win);
            AkSoundEngine.PostEvent(win ? Constants.VICTORY_ANNOUNCEMENT_SOUND_ID : Constants.DEFEAT_ANNOUNCEMENT_SOUND_ID, gameObject);
            AkSoundEngine.PostEvent(win ? Constants.VICTORY_BACKGROUND_SOUND_ID : Constants.DEFEAT_BACKGROUND_SOUND_ID, gameObject);
        }
    }
}
