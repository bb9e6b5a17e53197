using game;

namespace game.friend
{
	/// <summary>
	/// What the game keeps of one friend: the friend id and the owner figure shown for them.
	/// </summary>
	public class GameFriend
	{
		public	int		friendId_;
		public	Owner	owner_;

		public GameFriend(int friendId)
		{
			this.friendId_	=	friendId;
			this.owner_		=	new Owner();
		}
	}
}
