// Stand-in for the service screens of the engine: the connecting mark, the medal number, the friend screen, the offer wall.
using kairo.unity.form;
using kairo.unity.io;
using kairo.unity.ui;
using system.friend;
using system.friend.ui;

namespace system.form
{
	public class ConnectForm
	{
		// the mark shown while the service is being reached: dots that grow with the frames.
		public static void DrawConnect(Graphics g)
		{
			int n = FormManager.GetInstance().loopCounter_ / 8 % 4;
			g.SetColor(255, 255, 255);
			g.DrawString(new string('.', n), 120f, 120f, 2);
		}
	}

	public class FormUtil
	{
		public static void DrawNumMedal(Graphics g, int x, int y, int num, int anchor)
		{
			g.DrawString(num.ToString(), x, y, anchor);
		}
	}

	// the friend screen: the friends registered with the service, closed with the back soft key or a touch.
	public class FriendForm : FormBase
	{
		public const int ID = 100;
		public const int RESFRIEND_SEB_FOUNDATION = 0;
		// the art of the friend screens (resource record 30: blank here).
		public static ResourceManager resFriend_;

		static FriendForm()
		{
			resFriend_ = new ResourceManager("img.inf", "seb.inf", null, null, null, null, null);
			resFriend_.Load(RecordStore.ReadRecord(1, 30), 3);
		}

		public FriendForm() : base(ID)
		{
		}

		public override bool Init()
		{
			canvas_.SetSoftLabel(0, string.Empty);
			canvas_.SetSoftLabel(1, "返回");
			return true;
		}

		public override bool Update()
		{
			// set each frame: the menu that pushed this screen sets its own labels after the push
			Init();
			if (canvas_.CheckKeyPulse(KEY_SOFT2) || canvas_.CheckKeyPulse(KEY_SELECT))
			{
				return Pop();
			}
			return true;
		}

		public override void Draw(Graphics g)
		{
			g.SetColor(255, 255, 255);
			g.FillRect(0f, 0f, view_.GetGameWidth(), view_.GetGameHeight());
			g.SetColor(30, 30, 30);
			g.DrawString("好友", 120f, 10f, 2);
			java.util.Vector list = MyFriend.GetInstance().friendList_;
			if (list.Size() == 0)
			{
				g.DrawString("还没有好友。", 120f, 100f, 2);
			}
			for (int i = 0; i < list.Size() && i < 10; i++)
			{
				Friend f = (Friend)list.ElementAt(i);
				g.DrawString(f.name_ + " " + f.friendId_.Get(), 20f, 30f + i * 18, 0);
			}
			global::surface.GameView.AddTouch(4, 22);
		}
	}

	// the ad offer wall: no ads here, so no balance is ever earned.
	public class TapjoyForm
	{
		public static bool AcquireBalance()
		{
			return false;
		}

		public static void ShowOfferwall()
		{
		}
	}
}
