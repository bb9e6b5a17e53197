// Stand-in for the engine's platform services: the player's id, queued connections, mailer, the server clock.
using System;

namespace kairo.unity.system
{
	public class KairoBase
	{
		private static KairoBase instance_;

		public static KairoBase GetInstance()
		{
			if (instance_ == null)
			{
				instance_ = new KairoBase();
			}
			return instance_;
		}

		public string GetFriendId()
		{
			return global::system.KairoService.GetInstance().GetFriendId();
		}

		// sends the connections queued while offline: the local service takes every request at once, none queue.
		public static void ExecuteAsyncConnects()
		{
		}
	}

	public class AppPlugin
	{
		// no mail program here: the mail is printed.
		public static void LaunchMailer(string subject, string body)
		{
			Console.WriteLine("mail: " + subject + "\n" + body);
		}
	}

	public class ClockTime
	{
		// the server's time in milliseconds: this machine's clock.
		public static long GetTime()
		{
			return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
		}
	}
}
