// Stand-in for the engine's application object: package name, frame count, work handed to the engine's thread.
using System.Collections.Generic;
using System.Threading;

namespace kairo.unity.ui
{
	public class IApplication
	{
		private static IApplication current_;

		private readonly List<ThreadStart> updates_ = new List<ThreadStart>();
		private bool rotateCheck_ = true;

		public static IApplication GetCurrentApp()
		{
			if (current_ == null)
			{
				current_ = new IApplication();
			}
			return current_;
		}

		public string GetPackageName()
		{
			return "com.example.game";
		}

		public int GetTotalFrames()
		{
			return kairo.unity.form.FormManager.GetInstance().loopCounter_;
		}

		// 0: the one orientation the stand-in shows.
		public int GetOrientation()
		{
			return 0;
		}

		public void SetRotateCheck(bool check)
		{
			rotateCheck_ = check;
		}

		// the work is done at once, on the calling thread.
		public void RunOnUiThread(ThreadStart run, bool wait)
		{
			run();
		}

		// done at the start of the next engine frame (game threads call it).
		public void RunOnUpdate(ThreadStart run)
		{
			lock (updates_)
			{
				updates_.Add(run);
			}
		}

		public void RunUpdates()
		{
			ThreadStart[] runs;
			lock (updates_)
			{
				runs = updates_.ToArray();
				updates_.Clear();
			}
			foreach (ThreadStart run in runs)
			{
				run();
			}
		}
	}
}
