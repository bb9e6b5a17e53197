using System.Collections.Generic;

namespace game.friend
{
	/// <summary>
	/// The game's data of the friends, by friend id. A friend seen for the first time gets an
	/// entry with a default owner figure.
	/// </summary>
	public class GameFriendManager
	{
		private static GameFriendManager instance_;

		private Dictionary<int, GameFriend> friends_;

		private GameFriendManager()
		{
			this.friends_	=	new Dictionary<int, GameFriend>();
		}

		public static GameFriendManager GetInstance()
		{
			if (instance_ == null)
			{
				instance_	=	new GameFriendManager();
			}
			return instance_;
		}

		public GameFriend Get(int friendId)
		{
			GameFriend friend;
			if (!this.friends_.TryGetValue(friendId, out friend))
			{
				friend	=	new GameFriend(friendId);
				this.friends_[friendId]	=	friend;
			}
			return friend;
		}
	}
}
