/*
 * Plays one music track at a time on the sound system's GameObject: a track is the pair of Wwise
 * events Play_<name> and Stop_<name>, as the ambient sounds are. Asking for the track that plays
 * already changes nothing unless restart is set.
 */
using UnityEngine;

namespace Client.Sound
{
	public class MusicPlayer
	{
		private readonly GameObject owner;

		private string currentTrack;

		public MusicPlayer (GameObject owner)
		{
			this.owner = owner;
		}

		public void PlayTrack (string name, bool restart)
		{
			if (name == currentTrack && !restart) {
				return;
			}
			if (currentTrack != null) {
				AkSoundEngine.PostEvent ("Stop_" + currentTrack, owner);
			}
			currentTrack = name;
			AkSoundEngine.PostEvent ("Play_" + name, owner);
		}
	}
}
