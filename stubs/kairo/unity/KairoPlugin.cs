// Stand-in for the engine's device plugin: what the device can do.
namespace kairo.unity
{
	public class KairoPlugin
	{
		public static bool IsWeakDrawDevice()
		{
			return false;
		}
	}
}
