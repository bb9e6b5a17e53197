// Stand-in for the engine's sound player: plays the silent SoundBase clips.
namespace kairo.unity.sound
{
	public class SoundPlayer
	{
		private static SoundPlayer instance_;

		public static SoundPlayer GetInstance()
		{
			if (instance_ == null)
			{
				instance_ = new SoundPlayer();
			}
			return instance_;
		}

		public void Play(SoundBase sound)
		{
			if (sound != null)
			{
				sound.Play();
			}
		}

		public void Stop(SoundBase sound)
		{
			if (sound != null)
			{
				sound.Stop();
			}
		}
	}
}
