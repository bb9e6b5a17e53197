// Stand-in for the engine's Java-style threads (java.lang Runnable / Thread) on System.Threading.
using System;
using System.Threading;

namespace java.lang
{
	public interface JRunnable
	{
		void Run();
	}

	public class JThread
	{
		private readonly Thread thread_;

		public JThread(JRunnable runnable)
		{
			thread_ = new Thread(() =>
			{
				try
				{
					runnable.Run();
				}
				catch (ThreadInterruptedException)
				{
				}
			});
			thread_.IsBackground = true;
		}

		public void Start()
		{
			thread_.Start();
		}

		public void Interrupt()
		{
			thread_.Interrupt();
		}

		public static void Sleep(long millis)
		{
			try
			{
				Thread.Sleep((int)millis);
			}
			catch (ThreadInterruptedException)
			{
				throw new InterruptedException();
			}
		}
	}
}
