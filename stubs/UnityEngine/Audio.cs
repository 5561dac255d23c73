// Stands in for Unity's engine API: AudioClip, AudioSource and AudioListener. No sound is made: a source
// counts as playing for its clip's length of real time, which stands still while AudioListener.pause is set.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; private set; }

		/// <summary>A blank clip of lengthSamples / frequency seconds.</summary>
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			AudioClip clip = new AudioClip();
			clip.name = name;
			clip.length = (float)lengthSamples / frequency;
			return clip;
		}
	}

	public static class AudioListener
	{
		static bool paused;
		static float pausedAt;
		static float pausedFor;

		public static bool pause
		{
			get { return paused; }
			set
			{
				if (value != paused)
				{
					if (value)
					{
						pausedAt = Time.realtimeSinceStartup;
					}
					else
					{
						pausedFor += Time.realtimeSinceStartup - pausedAt;
					}
					paused = value;
				}
			}
		}

		/// <summary>Real time since startup less the time spent paused.</summary>
		internal static float AudioTime
		{
			get { return (paused ? pausedAt : Time.realtimeSinceStartup) - pausedFor; }
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool mute;
		public float volume = 1f;
		public bool loop;
		bool playing;
		float startedAt;

		public void Play()
		{
			playing = clip != null;
			startedAt = AudioListener.AudioTime;
		}

		public void Stop()
		{
			playing = false;
		}

		/// <summary>From Play until the clip's length has passed (forever when looping) or Stop.</summary>
		public bool isPlaying
		{
			get { return playing && (loop || AudioListener.AudioTime - startedAt < clip.length); }
		}
	}
}
