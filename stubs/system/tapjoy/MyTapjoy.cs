// Stand-in for the video-ad offer service: no ads here; an offer that is shown ends as failed, so nothing is rewarded.
namespace system.tapjoy
{
	public class MyTapjoy
	{
		private static MyTapjoy instance_;
		private ui.Tapjoy.OfferState state_ = ui.Tapjoy.OfferState.None;

		public static MyTapjoy GetInstance()
		{
			if (instance_ == null)
			{
				instance_ = new MyTapjoy();
			}
			return instance_;
		}

		public void ShowMovie()
		{
			state_ = ui.Tapjoy.OfferState.Failed;
		}

		public ui.Tapjoy.OfferState GetOfferState()
		{
			return state_;
		}
	}
}

namespace system.tapjoy.ui
{
	public class Tapjoy
	{
		public enum OfferState
		{
			None,
			Running,
			Completed,
			Failed,
		}
	}
}
