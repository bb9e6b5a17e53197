// Stand-in for the friend service: registration keeps the player's name with the local game service; no other players
// are on this machine, so the friend list stays empty.
using kairo.unity.form;
using system.friend.ui;

namespace system.friend
{
	// a value kept guarded by the service (kept as is in memory here).
	public class SecureValue<T>
	{
		private T value_;

		public SecureValue(T value)
		{
			value_ = value;
		}

		public T Get()
		{
			return value_;
		}

		public void Set(T value)
		{
			value_ = value;
		}
	}

	// the friend service's own saved values: ints[0] = registered (1), ints[1] = the friend id that invited this player (0: none).
	public class FriendSave
	{
		public SecureValue<int>[] ints = new SecureValue<int>[] { new SecureValue<int>(0), new SecureValue<int>(0) };
	}

	public class MyFriend
	{
		private static MyFriend instance_;

		public FriendSave friSave_ = new FriendSave();
		public java.util.Vector friendList_ = new java.util.Vector();

		public static MyFriend GetInstance()
		{
			if (instance_ == null)
			{
				instance_ = new MyFriend();
			}
			return instance_;
		}

		// registers this player (name, and who invited them) with the service.
		public void CgiRegistFriend(string name, int invitedBy)
		{
			KairoService service = KairoService.GetInstance();
			service.GetFriendIdInt();
			service.SetName(name);
			friSave_.ints[0].Set(1);
			friSave_.ints[1].Set(invitedBy);
			service.Save();
		}

		public void SetFriendName(string name)
		{
			KairoService.GetInstance().SetName(name);
		}
	}
}

namespace system.friend.ui
{
	public class Friend
	{
		public SecureValue<string> friendId_;
		public string name_;

		public Friend(string friendId, string name)
		{
			friendId_ = new SecureValue<string>(friendId);
			name_ = name;
		}
	}

	public class FriendData
	{
		private static FriendData instance_;
		private int shownCount_ = -1;

		public static FriendData GetInstance()
		{
			if (instance_ == null)
			{
				instance_ = new FriendData();
			}
			return instance_;
		}

		// the friend screen.
		public FormBase GetCurrentForm()
		{
			shownCount_ = MyFriend.GetInstance().friendList_.Size();
			return new global::system.form.FriendForm();
		}

		// true when the friend list changed since the friend screen was last shown.
		public bool IsFriendDataUpdated()
		{
			return shownCount_ != -1 && shownCount_ != MyFriend.GetInstance().friendList_.Size();
		}
	}
}
