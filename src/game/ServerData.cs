/*
 * Keeps one shared copy of the player's public name, read from KairoService on first access;
 * IsSendRequired compares it with the service's current name, and Send writes it back and saves.
 */
using system;

namespace game
{
	/// <summary>
	/// サーバーに置くプレイヤーの公開データ（チーム名）。
	/// サービスが持つものと違えば送信が必要になる。
	/// </summary>
	public class ServerData
	{
		private static ServerData instance_;

		public string name_;

		public static ServerData GetInstance()
		{
			if (instance_ == null)
			{
				instance_ = new ServerData();
				instance_.name_ = KairoService.GetInstance().GetName();
			}
			return instance_;
		}

		public bool IsSendRequired()
		{
			// A null name never needs sending.
			return name_ != null && name_ != KairoService.GetInstance().GetName();
		}

		public void Send()
		{
			KairoService service = KairoService.GetInstance();
			service.SetName(name_);
			service.Save();
		}
	}
}
