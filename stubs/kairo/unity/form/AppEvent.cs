// Stand-in for the engine's application event (start, pause, stop, close) handed to FormBase.ProcessEvent.
namespace kairo.unity.form
{
	public enum AppEventType
	{
		Started,
		Pause,
		Resume,
		Stop,
		Close,
	}

	public class AppEvent
	{
		public AppEventType Type;

		public AppEvent(AppEventType type)
		{
			Type = type;
		}
	}
}
