// Stand-in for UnityEngine.AudioSource and AudioClip (the engine is not available here): they hold
// what the code sets; no sound is made.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float pitch = 1f;
		public float volume = 1f;
		public bool mute;

		public bool isPlaying { get; private set; }

		public AudioClip lastPlayed { get; private set; }

		public void Play()
		{
			isPlaying = clip != null;
			lastPlayed = clip;
		}

		public void Stop()
		{
			isPlaying = false;
		}

		public void PlayOneShot(AudioClip oneShot)
		{
			lastPlayed = oneShot;
		}
	}

	public class AudioClip : Object
	{
		public AudioClip(string name)
		{
			this.name = name;
		}
	}
}
