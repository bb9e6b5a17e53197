/*
 * Draws the rank window: Init stores the entry indexed by save ints 23, or null when that is -1,
 * and Draw shows that entry's team standings, or the team's rank and rank points when there is
 * none.
 */
using kairo.unity.ui;
using main;

namespace form
{
	/// <summary>
	/// 队伍排名（TYPE_RANK）：大奖赛の途中ならその年間順位（チームと点）、でなければ自分のチームのランクとランク点。
	/// </summary>
	public partial class SubForm
	{
		private void TYPE_RANK_Init()
		{
			entry_ = apdat_.save_.ints[23] != -1 ? apdat_.entryData_[apdat_.save_.ints[23]] : null;
		}

		private void TYPE_RANK_Draw(Graphics g)
		{
			int[][] temas = entry_ != null && entry_.record_ != null ? entry_.record_.temas_ : null;
			// Standings show 1 to 8 rows, so 10 teams show 8; without standings the window holds
			// the 2 rank lines.
			int rows = temas != null ? AppData.Clamp(temas.Length, 1, 8) : 2;
			int[] wnd = DrawWindow(g, 212, 40 + rows * 18, "队伍排名", 8, 24, 30, 0);
			int y = wnd[6] + 4;
			if (temas == null)
			{
				int next = apdat_.GetNextRankPoint(-1);
				g.SetColor(AppData.COLOR_FONT_BLACK);
				g.DrawString("等级", wnd[9], y, 0);
				// The stored rank is 0-based and is shown plus one.
				g.DrawString("" + (apdat_.save_.ints[(int)data.ISV.TEAM_RANK] + 1), wnd[7], y, 4);
				g.DrawString("等级点数", wnd[9], y + 18, 0);
				// A next threshold of -1 leaves only the current points.
				g.DrawString(Comma(apdat_.save_.ints[61]) + (next == -1 ? "" : " / " + Comma(next)) + "P", wnd[7], y + 18, 4);
			}
			else
			{
				g.SetColor(AppData.COLOR_FONT_BLACK);
				g.DrawString(entry_.GetName(false), 120, y, 2);
				for (int i = 0; i < temas.Length && i < rows; i++)
				{
					int yy = y + 18 * (i + 1);
					// Team id 0 is drawn in the selection colour.
					g.SetColor(temas[i][0] == 0 ? AppData.COLOR_SELECT_TEXT : AppData.COLOR_FONT_BLACK);
					g.DrawString((i + 1) + ". " + apdat_.teamData_[temas[i][0]].GetName(), wnd[9], yy, 0);
					g.DrawString(Comma(temas[i][1]) + "P", wnd[7], yy, 4);
				}
			}
		}

		private bool TYPE_RANK_Update()
		{
			if (canvas_.CheckKeyPulse(KEY_SELECT) || apdat_.IsPushSoftLabel(3))
				return Pop();
			return true;
		}
	}
}
