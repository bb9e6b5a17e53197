// Stand-in for the engine's sound: a silent clip of no length (it is over as soon as it starts).
namespace kairo.unity.sound
{
	public class SoundBase
	{
		public const int STATE_STOP = 0;

		private int volume_ = 255;
		private int state_ = STATE_STOP;

		// a silent clip ends at once, so it never stays in the playing state
		public void Play()
		{
			state_ = STATE_STOP;
		}

		public void Stop()
		{
			state_ = STATE_STOP;
		}

		public int GetState()
		{
			return state_;
		}

		// fade: change the volume gradually
		public void SetVolume(int volume, bool fade)
		{
			volume_ = volume;
		}
	}
}
