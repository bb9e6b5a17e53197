/*
 * Moves each license record that is still unfound and whose achievement condition now holds to the
 * found state, and queues a popup naming it.
 */
using data;
using main;

namespace form
{
	/// <summary>
	/// 工場画面：レースの結果から、条件を満たした資格証を見つける。
	/// </summary>
	public partial class GameForm
	{
		/// まだ見つかっていない資格証のうち、条件（レースの成績とスクリプト）を満たしたものを受験できるようにする
		private void FindLicenses()
		{
			foreach (LicenseData license in apdat_.licenseData_)
			{
				if (license == null || license.state_ != LicenseData.STATE_UNFINDED)
					continue;
				if (!license.CheckAchievementTerm())
					continue;
				license.ChangeState(LicenseData.STATE_FINDED);
				apdat_.AddPopupMessage(0, LT("可以报考<co=0000c8><0></co>了。", license.name_));
			}
		}
	}
}
