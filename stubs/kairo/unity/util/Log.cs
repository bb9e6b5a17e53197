// Stand-in for the engine's debug log (prints only when the engine's PRINT setting is on).
using System;

namespace kairo.unity.util
{
	public class Log
	{
		public static void Info(object message)
		{
			Info(message, null);
		}

		public static void Info(object message, Exception exception)
		{
			if (kairo.common.cfg.Config.PRINT)
			{
				Console.Error.WriteLine(message);
				if (exception != null)
				{
					Console.Error.WriteLine(exception);
				}
			}
		}
	}
}
