using System.Collections.Generic;
using game;

namespace game.map
{
	/// <summary>
	/// One page (tab) of packed goods: its id (-1 all, a category, 100 + parts type, 200 + kit group)
	/// and the packs it lists.
	/// </summary>
	public class DataTable
	{
		public int Id { get; set; }

		public List<DataPack> List { get; private set; }

		public DataTable(int id) : this(id, null)
		{
		}

		public DataTable(int id, DataPack[] packs)
		{
			this.Id = id;
			this.List = new List<DataPack>();
			if (packs != null)
			{
				this.List.AddRange(packs);
			}
		}

		/// <summary>
		/// Takes the contents of a freshly made table of the same page and keeps this page's order:
		/// packs still there stay in place (with the new counts), packs gone are dropped and new
		/// packs are added at the end. A null table means the page is now empty.
		/// </summary>
		public void Merge(DataTable table)
		{
			if (table == null)
			{
				this.List.Clear();
				return;
			}
			List<DataPack> rest = new List<DataPack>(table.List);
			for (int i = this.List.Count - 1; i >= 0; i--)
			{
				int index = IndexOf(rest, this.List[i]);
				if (index == -1)
				{
					this.List.RemoveAt(i);
					continue;
				}
				this.List[i] = rest[index];
				rest.RemoveAt(index);
			}
			this.List.AddRange(rest);
		}

		private static int IndexOf(List<DataPack> list, DataPack pack)
		{
			for (int i = 0; i < list.Count; i++)
			{
				if (list[i] == pack || (list[i].type_ == pack.type_ && object.Equals(list[i].data_, pack.data_)))
				{
					return i;
				}
			}
			return -1;
		}
	}
}
