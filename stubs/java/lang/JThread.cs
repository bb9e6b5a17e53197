// Stand-in for the engine's Java-style threads (java.lang Runnable / Thread) on System.Threading.
using System;
using System.Collections.Generic;
using System.Threading;

namespace java.lang
{
	public interface JRunnable
	{
		void Run();
	}

	public class JThread
	{
		private static readonly List<Thread> started_ = new List<Thread>();

		private readonly Thread thread_;

		public JThread(JRunnable runnable)
		{
			thread_ = new Thread(() =>
			{
				try
				{
					runnable.Run();
				}
				catch (ThreadInterruptedException e)
				{
					kairo.unity.util.Log.Info(e);
				}
			});
			thread_.IsBackground = true;
		}

		public void Start()
		{
			thread_.Start();
			lock (started_)
			{
				started_.Add(thread_);
			}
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

		/// Waits up to timeoutMillis in all for every started thread that has not ended; true when
		/// all have ended. The engine's frame loop calls it so that work started in a frame is done
		/// by the next one.
		public static bool JoinAll(int timeoutMillis)
		{
			Thread[] threads;
			lock (started_)
			{
				started_.RemoveAll(t => !t.IsAlive);
				threads = started_.ToArray();
			}
			DateTime end = DateTime.UtcNow.AddMilliseconds(timeoutMillis);
			foreach (Thread t in threads)
			{
				int left = (int)Math.Max(0, (end - DateTime.UtcNow).TotalMilliseconds);
				if (t != Thread.CurrentThread && !t.Join(left))
				{
					return false;
				}
			}
			return true;
		}
	}
}
