using data;
using main;

namespace game.map
{
	/// <summary>
	/// One cell (layer z) of a map grid: what stands there (a chip model, or none), in which
	/// direction (frame), and its attribute flags (the model's flags and the cell's own).
	/// </summary>
	public class MapChip
	{
		public Map map_;
		public int xi_;
		public int yi_;
		public int zi_;
		public ChipModel model_;
		public int frame_;
		public int flag_;
		public kairo.unity.graphics.MeshRecord mesh_;

		public MapChip(Map map, int xi, int yi, int zi, ChipModel model, int frame)
		{
			this.map_ = map;
			this.xi_ = xi;
			this.yi_ = yi;
			this.zi_ = zi;
			this.flag_ = 0;
			SetModel(model, frame);
		}

		/// <summary>Puts another model on the cell (null: bare); the model's flags come with it.</summary>
		public virtual void SetModel(ChipModel model, int frame)
		{
			this.model_ = model;
			this.frame_ = frame;
			this.mesh_ = null;
		}

		public int GetXi()
		{
			return this.xi_;
		}

		public int GetYi()
		{
			return this.yi_;
		}

		public int GetFrame()
		{
			return this.frame_;
		}

		public ChipModel GetModel()
		{
			return this.model_;
		}

		public int GetModelId()
		{
			return this.model_ == null ? -1 : this.model_.id_;
		}

		public bool Check(int flag)
		{
			if ((this.flag_ & flag) != 0)
			{
				return true;
			}
			return this.model_ != null && this.model_.Check(flag);
		}

		/// <summary>Where the cell is drawn (the top-left of its isometric tile).</summary>
		public int GetDrawX()
		{
			return AppData.GetInstance().GetIsometricX(this.xi_, this.yi_);
		}

		public int GetDrawY()
		{
			return AppData.GetInstance().GetIsometricY(this.xi_, this.yi_);
		}
	}
}
