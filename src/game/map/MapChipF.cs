using data;

namespace game.map
{
	/// <summary>
	/// A cell of the factory map, which may be part of a building.
	/// </summary>
	public class MapChipF : MapChip
	{
		public Building building_;

		public MapChipF(Map map, int xi, int yi, int zi, ChipModel model, int frame) : base(map, xi, yi, zi, model, frame)
		{
		}

		public override void SetModel(ChipModel model, int frame)
		{
			base.SetModel(model, frame);
			this.building_ = null;
		}

		public Building GetBuilding()
		{
			return this.building_;
		}
	}
}
