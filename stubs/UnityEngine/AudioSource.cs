// Stand-in for the sound device (UnityEngine's AudioSource and AudioClip): it plays nothing, but keeps what it
// was told to play, its volume and whether it is playing.
namespace UnityEngine
{
	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;

		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = clip != null;
		}

		public void Stop()
		{
			isPlaying = false;
		}

		public void PlayOneShot(AudioClip inClip, float inVolumeScale)
		{
		}
	}
}
