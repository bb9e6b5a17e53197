using System.Collections.Generic;
using data;
using game;
using kairo.unity.ui;
using kairo.unity.util;
using main;

namespace game.map
{
	/// <summary>
	/// A map grid: the factory (its cells are MapChipF and hold buildings and roads) or a race
	/// course; isFactory_ says which the map file is. Cells are mapchips_[y][x][z]; layer 0 is what stands on the cell.
	///
	/// A map file (.mab) is text, one item a line, tab separated ('#' starts a comment):
	///   factory  1|0                      whether it is the factory
	///   size     W  H                     cells across and down
	///   gate     X  Y                     factory: the road cell where the outside road comes in
	///   direction D                       course: the direction of the start (0-3)
	///   tower    X  Y                     course: the control tower cell
	///   stage    npc  weather  temperature  timezone      course: one line per stage
	///   ground   f,f,...                  H lines: the terrain frame of each cell (-1: nothing)
	///   chip     model  x  y  frame  level               a chip placed from the start (x, y: its
	///                                     top-left cell); on the factory these are placed by NewGame
	/// </summary>
	public class Map
	{
		public const int MODEL_TERRAIN = 9;
		public const int MODEL_FACTORY = 200;
		/** 道路 */
		public const int FLAG_ROAD = 0x200000;
		/** 周りの環境を見る距離 */
		private const int ENVIRONMENT_RANGE = 2;

		/** 時間帯ごとの明かり (昼、夕方、夜) */
		private static readonly UnityEngine.Color[] LIGHTS =
		{
			new UnityEngine.Color(1f, 1f, 1f, 1f),
			new UnityEngine.Color(1f, 0.8f, 0.6f, 1f),
			new UnityEngine.Color(0.45f, 0.5f, 0.75f, 1f),
		};

		private AppData apdat_;

		public bool isFactory_;
		private int widthNum_;
		private int heightNum_;
		public MapChip[][][] mapchips_;
		public UnityEngine.Color[][] lightMap_;
		private int[][] ground_;
		private List<int[]> initialChips_ = new List<int[]>();

		public java.util.Vector buildings_ = new java.util.Vector();
		public List<Building>[] modelBuildings_;
		public bool[][] linkGateMap_;
		private int[] gate_ = new int[] { 0, 0 };
		private bool updateEnable_ = true;
		/** 施設を建てる地図 (セルは MapChipF) */
		private bool buildable_;

		public int courseDirection_;
		public int[] controlTower_ = new int[] { 0, 0 };
		public List<Human> racers_ = new List<Human>();
		public int weather_;
		public int temperature_;
		public int timezone_;
		private List<int[]> stages_ = new List<int[]>();
		private int stage_;
		private int baseDirection_;

		public Map(byte[] data, bool race)
		{
			this.apdat_ = AppData.GetInstance();
			this.modelBuildings_ = new List<Building>[this.apdat_.chipModels_.Length];
			for (int i = 0; i < this.modelBuildings_.Length; i++)
			{
				this.modelBuildings_[i] = new List<Building>();
			}
			List<int[]> ground = new List<int[]>();
			foreach (string[] item in ReadItems(data))
			{
				switch (item[0])
				{
					case "factory":
						this.isFactory_ = Int(item, 1) == 1;
						break;
					case "size":
						this.widthNum_ = Int(item, 1);
						this.heightNum_ = Int(item, 2);
						break;
					case "gate":
						this.gate_ = new int[] { Int(item, 1), Int(item, 2) };
						break;
					case "direction":
						this.baseDirection_ = Int(item, 1);
						break;
					case "tower":
						this.controlTower_ = new int[] { Int(item, 1), Int(item, 2) };
						break;
					case "stage":
						this.stages_.Add(new int[] { Int(item, 1), Int(item, 2), Int(item, 3), Int(item, 4) });
						break;
					case "ground":
						ground.Add(AppData.GetIntArray(item[1]));
						break;
					case "chip":
						this.initialChips_.Add(new int[] { Int(item, 1), Int(item, 2), Int(item, 3), Int(item, 4), Int(item, 5) });
						break;
				}
			}
			if (this.stages_.Count == 0)
			{
				this.stages_.Add(new int[] { 0, 0, 20, 0 });
			}
			this.ground_ = new int[this.heightNum_][];
			this.mapchips_ = new MapChip[this.heightNum_][][];
			this.lightMap_ = new UnityEngine.Color[this.heightNum_][];
			this.linkGateMap_ = new bool[this.heightNum_][];
			for (int y = 0; y < this.heightNum_; y++)
			{
				this.ground_[y] = new int[this.widthNum_];
				this.mapchips_[y] = new MapChip[this.widthNum_][];
				this.lightMap_[y] = new UnityEngine.Color[this.widthNum_];
				this.linkGateMap_[y] = new bool[this.widthNum_];
				for (int x = 0; x < this.widthNum_; x++)
				{
					this.ground_[y][x] = (y < ground.Count && x < ground[y].Length) ? ground[y][x] : 0;
					ChipModel model = GetGroundModel(x, y);
					int frame = AppData.ClampMin(this.ground_[y][x], 0);
					this.mapchips_[y][x] = new MapChip[] { race ? new MapChip(this, x, y, 0, model, frame) : new MapChipF(this, x, y, 0, model, frame) };
				}
			}
			this.buildable_ = !race;
			if (race)
			{
				PlaceInitialChips();
			}
			Setup(0, false);
		}

		private static List<string[]> ReadItems(byte[] data)
		{
			List<string[]> items = new List<string[]>();
			string text = System.Text.Encoding.UTF8.GetString(data);
			foreach (string line in text.Split('\n'))
			{
				string l = line.Trim();
				if (l.Length == 0 || l.StartsWith("#"))
				{
					continue;
				}
				items.Add(l.Split('\t'));
			}
			return items;
		}

		private static int Int(string[] item, int index)
		{
			return index < item.Length ? int.Parse(item[index].Trim()) : 0;
		}

		/// <summary>The number of stages of a course file.</summary>
		public static int GetStagesNum(byte[] data)
		{
			int num = 0;
			foreach (string[] item in ReadItems(data))
			{
				if (item[0] == "stage")
				{
					num++;
				}
			}
			return AppData.ClampMin(num, 1);
		}

		public int GetWidthNum()
		{
			return this.widthNum_;
		}

		public int GetHeightNum()
		{
			return this.heightNum_;
		}

		private bool IsInside(int x, int y)
		{
			return 0 <= x && x < this.widthNum_ && 0 <= y && y < this.heightNum_;
		}

		private ChipModel GetGroundModel(int x, int y)
		{
			if (this.ground_[y][x] < 0)
			{
				return null;
			}
			return GetChipModel(MODEL_TERRAIN);
		}

		private ChipModel GetChipModel(int id)
		{
			if (id < 0 || id >= this.apdat_.chipModels_.Length)
			{
				return null;
			}
			return this.apdat_.chipModels_[id];
		}

		/// <summary>
		/// Batch switch: while false, building and removing skip working out the gate links and
		/// environments; setting it back to true works them out once.
		/// </summary>
		public bool update_
		{
			get { return this.updateEnable_; }
			set
			{
				bool was = this.updateEnable_;
				this.updateEnable_ = value;
				if (value && !was)
				{
					Changed();
				}
			}
		}

		// ---- the factory

		/// <summary>Places the map file's first roads and buildings (a new game's factory).</summary>
		public void NewGame()
		{
			Clear();
			PlaceInitialChips();
		}

		private void PlaceInitialChips()
		{
			bool update = this.updateEnable_;
			this.updateEnable_ = false;
			foreach (int[] c in this.initialChips_)
			{
				ChipModel model = GetChipModel(c[0]);
				if (model != null)
				{
					Place(model, c[1], c[2], c[3], AppData.ClampMin(c[4], 1), string.Empty);
				}
			}
			this.updateEnable_ = update;
			UpdateLinks();
			UpdateEnviroments(false);
		}

		/// <summary>Takes every road and building off: the bare ground stays.</summary>
		private void Clear()
		{
			for (int y = 0; y < this.heightNum_; y++)
			{
				for (int x = 0; x < this.widthNum_; x++)
				{
					this.mapchips_[y][x][0].SetModel(GetGroundModel(x, y), AppData.ClampMin(this.ground_[y][x], 0));
				}
			}
			this.buildings_.RemoveAllElements();
			foreach (List<Building> list in this.modelBuildings_)
			{
				list.Clear();
			}
		}

		/// <summary>The factory building itself.</summary>
		public Building GetFactoryChip()
		{
			if (MODEL_FACTORY < this.modelBuildings_.Length && this.modelBuildings_[MODEL_FACTORY].Count > 0)
			{
				return this.modelBuildings_[MODEL_FACTORY][0];
			}
			return this.buildings_.Size() > 0 ? (Building)this.buildings_.ElementAt(0) : null;
		}

		/// <summary>The cell under an isometric point (it may be off the map).</summary>
		public int[] GetCellLocation(int px, int py)
		{
			float a = (px - 30) / 30f;
			float b = py / 15f;
			return new int[] { (int)System.Math.Floor((a + b) / 2f), (int)System.Math.Floor((b - a) / 2f) };
		}

		/// <summary>Whether model fits with its bottom-right cell at (x, y) on bare ground.</summary>
		private bool CheckSpace(ChipModel model, int x, int y)
		{
			int left = x - (model.GetWidthNum() - 1);
			int top = y - (model.GetHeightNum() - 1);
			for (int yy = top; yy <= y; yy++)
			{
				for (int xx = left; xx <= x; xx++)
				{
					if (!IsInside(xx, yy))
					{
						return false;
					}
					int id = this.mapchips_[yy][xx][0].GetModelId();
					if (id != MODEL_TERRAIN && id != -1)
					{
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Builds chip model modelNo with its bottom-right cell at (x, y) in the model's direction
		/// (frame_). A building takes the level and name of stock (which leaves the model's stock)
		/// and, when construct, stands unfinished for its build time. Returns the building, or
		/// null for a road or when it does not fit.
		/// </summary>
		public Building Build(int modelNo, int x, int y, ChipModel.Stock stock, bool construct)
		{
			ChipModel model = GetChipModel(modelNo);
			if (model == null || !CheckSpace(model, x, y))
			{
				return null;
			}
			int level = 1;
			string name = string.Empty;
			if (stock != null)
			{
				level = stock.Level;
				name = stock.Name;
				model.stocks_.Remove(stock);
			}
			Building building = Place(model, x - (model.GetWidthNum() - 1), y - (model.GetHeightNum() - 1), model.frame_, level, name);
			if (building != null && construct)
			{
				building.StartConstruct();
			}
			Changed();
			return building;
		}

		private bool IsBuildingModel(ChipModel model)
		{
			return model.category_ != 0;
		}

		// puts model with its top-left cell at (left, top).
		private Building Place(ChipModel model, int left, int top, int frame, int level, string name)
		{
			if (!this.buildable_ || !IsBuildingModel(model))
			{
				for (int yy = top; yy < top + model.GetHeightNum(); yy++)
				{
					for (int xx = left; xx < left + model.GetWidthNum(); xx++)
					{
						if (IsInside(xx, yy))
						{
							this.mapchips_[yy][xx][0].SetModel(model, frame);
						}
					}
				}
				return null;
			}
			MapChipF[][] chips = new MapChipF[model.GetHeightNum()][];
			for (int i = 0; i < chips.Length; i++)
			{
				chips[i] = new MapChipF[model.GetWidthNum()];
				for (int j = 0; j < chips[i].Length; j++)
				{
					MapChipF chip = (MapChipF)this.mapchips_[top + i][left + j][0];
					chip.SetModel(model, frame);
					chips[i][j] = chip;
				}
			}
			Building building = new Building(this, model, chips, frame, level, name);
			foreach (MapChipF[] row in chips)
			{
				foreach (MapChipF chip in row)
				{
					chip.building_ = building;
				}
			}
			this.buildings_.AddElement(building);
			this.modelBuildings_[model.id_].Add(building);
			return building;
		}

		/// <summary>
		/// Takes the chip off (a building goes as a whole) and puts the bare ground back. notify
		/// tells the player with a popup; update works the links out now; pushStock gives the
		/// building back to its model's stock.
		/// </summary>
		public void Destruct(MapChip chip, bool notify, bool update, bool pushStock)
		{
			MapChipF fchip = chip as MapChipF;
			Building building = fchip == null ? null : fchip.GetBuilding();
			string name = building != null ? building.GetName() : (chip.GetModel() != null ? chip.GetModel().name_ : string.Empty);
			if (building != null)
			{
				foreach (MapChipF[] row in building.mapchips_)
				{
					foreach (MapChipF c in row)
					{
						c.SetModel(GetGroundModel(c.GetXi(), c.GetYi()), AppData.ClampMin(this.ground_[c.GetYi()][c.GetXi()], 0));
					}
				}
				this.buildings_.Remove(building);
				this.modelBuildings_[building.model_.id_].Remove(building);
				if (pushStock)
				{
					building.model_.PushStock(building.level_, building.name_);
				}
			}
			else
			{
				chip.SetModel(GetGroundModel(chip.GetXi(), chip.GetYi()), AppData.ClampMin(this.ground_[chip.GetYi()][chip.GetXi()], 0));
			}
			if (notify && name.Length > 0)
			{
				this.apdat_.AddPopupMessage(0, "<co=60,100,200>" + name + "</co>已拆除");
			}
			if (update)
			{
				Changed();
			}
		}

		private void Changed()
		{
			if (this.updateEnable_)
			{
				UpdateLinks();
				UpdateEnviroments(false);
			}
		}

		/// <summary>Marks the road cells joined to the gate, and the buildings whose entrance is on one.</summary>
		private void UpdateLinks()
		{
			for (int y = 0; y < this.heightNum_; y++)
			{
				for (int x = 0; x < this.widthNum_; x++)
				{
					this.linkGateMap_[y][x] = false;
				}
			}
			if (IsInside(this.gate_[0], this.gate_[1]) && this.mapchips_[this.gate_[1]][this.gate_[0]][0].Check(FLAG_ROAD))
			{
				Queue<int[]> open = new Queue<int[]>();
				open.Enqueue(this.gate_);
				this.linkGateMap_[this.gate_[1]][this.gate_[0]] = true;
				int[][] dirs = { new int[] { 1, 0 }, new int[] { -1, 0 }, new int[] { 0, 1 }, new int[] { 0, -1 } };
				while (open.Count > 0)
				{
					int[] p = open.Dequeue();
					foreach (int[] d in dirs)
					{
						int x = p[0] + d[0];
						int y = p[1] + d[1];
						if (IsInside(x, y) && !this.linkGateMap_[y][x] && this.mapchips_[y][x][0].Check(FLAG_ROAD))
						{
							this.linkGateMap_[y][x] = true;
							open.Enqueue(new int[] { x, y });
						}
					}
				}
			}
			for (int i = 0; i < this.buildings_.Size(); i++)
			{
				Building b = (Building)this.buildings_.ElementAt(i);
				b.linkedGate_ = false;
				bool[][] ways = b.model_.GetWayMap(b.frame_);
				int left = b.mapchip_.GetXi() - 1;
				int top = b.mapchip_.GetYi() - 1;
				for (int y = 0; y < ways.Length; y++)
				{
					for (int x = 0; x < ways[y].Length; x++)
					{
						if (ways[y][x] && IsInside(left + x, top + y) && this.linkGateMap_[top + y][left + x])
						{
							b.linkedGate_ = true;
						}
					}
				}
			}
		}

		/// <summary>
		/// Works out each building's environment: the environment points of the chips within two
		/// cells of it (flower beds, stands …). notify tells the player when one went up.
		/// </summary>
		public void UpdateEnviroments(bool notify)
		{
			for (int i = 0; i < this.buildings_.Size(); i++)
			{
				Building b = (Building)this.buildings_.ElementAt(i);
				if (b.model_.environment_ == -1)
				{
					continue;
				}
				int left = b.mapchip_.GetXi() - ENVIRONMENT_RANGE;
				int top = b.mapchip_.GetYi() - ENVIRONMENT_RANGE;
				int right = b.mapchip_.GetXi() + b.model_.GetWidthNum() - 1 + ENVIRONMENT_RANGE;
				int bottom = b.mapchip_.GetYi() + b.model_.GetHeightNum() - 1 + ENVIRONMENT_RANGE;
				int env = 0;
				List<Building> counted = new List<Building>();
				for (int y = top; y <= bottom; y++)
				{
					for (int x = left; x <= right; x++)
					{
						if (!IsInside(x, y))
						{
							continue;
						}
						MapChipF c = this.mapchips_[y][x][0] as MapChipF;
						if (c == null || c.GetModel() == null || c.GetModel().environment_ <= 0)
						{
							continue;
						}
						Building other = c.GetBuilding();
						if (other == b || (other != null && (counted.Contains(other) || other.IsConstructing())))
						{
							continue;
						}
						if (other != null)
						{
							counted.Add(other);
						}
						env += c.GetModel().environment_;
					}
				}
				if (notify && env > b.environment_)
				{
					this.apdat_.AddPopupMessage(0, "<co=60,100,200>" + b.GetName() + "</co>的环境提高了");
				}
				if (env != b.environment_)
				{
					int value = b.GetValue(true, -1);
					b.environment_ = env;
					b.drawFukidashiArg_ = b.GetValue(true, -1) - value;
				}
			}
		}

		/// <summary>Advances every building (construction, upgrade, production, labs) to now.</summary>
		public void Update()
		{
			for (int i = 0; i < this.buildings_.Size(); i++)
			{
				Building b = (Building)this.buildings_.ElementAt(i);
				b.Update(true);
				b.UpdateCrop();
			}
		}

		public void Serialize(java.io.OutputStream stream)
		{
			List<MapChip> roads = new List<MapChip>();
			for (int y = 0; y < this.heightNum_; y++)
			{
				for (int x = 0; x < this.widthNum_; x++)
				{
					MapChip c = this.mapchips_[y][x][0];
					MapChipF f = c as MapChipF;
					if ((f == null || f.GetBuilding() == null) && c.GetModelId() != -1 && c.GetModelId() != MODEL_TERRAIN)
					{
						roads.Add(c);
					}
				}
			}
			StreamUtil.WriteInt(stream, roads.Count);
			foreach (MapChip c in roads)
			{
				StreamUtil.WriteInt(stream, c.GetModelId());
				StreamUtil.WriteInt(stream, c.GetXi());
				StreamUtil.WriteInt(stream, c.GetYi());
				StreamUtil.WriteInt(stream, c.GetFrame());
			}
			StreamUtil.WriteInt(stream, this.buildings_.Size());
			for (int i = 0; i < this.buildings_.Size(); i++)
			{
				((Building)this.buildings_.ElementAt(i)).Serialize(stream);
			}
		}

		public void Deserialize(java.io.InputStream stream)
		{
			Clear();
			int roads = StreamUtil.ReadInt(stream);
			for (int i = 0; i < roads; i++)
			{
				int id = StreamUtil.ReadInt(stream);
				int x = StreamUtil.ReadInt(stream);
				int y = StreamUtil.ReadInt(stream);
				int frame = StreamUtil.ReadInt(stream);
				if (IsInside(x, y) && GetChipModel(id) != null)
				{
					this.mapchips_[y][x][0].SetModel(GetChipModel(id), frame);
				}
			}
			int num = StreamUtil.ReadInt(stream);
			for (int i = 0; i < num; i++)
			{
				ChipModel model = GetChipModel(StreamUtil.ReadInt(stream));
				int x = StreamUtil.ReadInt(stream);
				int y = StreamUtil.ReadInt(stream);
				int frame = StreamUtil.ReadInt(stream);
				int level = StreamUtil.ReadInt(stream);
				string name = StreamUtil.ReadString(stream);
				Building b = Place(model, x, y, frame, level, name);
				b.Deserialize(stream);
			}
			UpdateLinks();
			UpdateEnviroments(false);
		}

		// ---- the course

		/// <summary>
		/// Sets the stage's weather, temperature and time of day (which lights the cells); reverse
		/// runs the course the other way.
		/// </summary>
		public void Setup(int stage, bool reverse)
		{
			this.stage_ = AppData.Clamp(stage, 0, this.stages_.Count - 1);
			int[] s = this.stages_[this.stage_];
			this.weather_ = s[1];
			this.temperature_ = s[2];
			this.timezone_ = s[3];
			this.courseDirection_ = reverse ? (this.baseDirection_ + 2) % 4 : this.baseDirection_;
			this.racers_ = new List<Human>();
			UnityEngine.Color light = LIGHTS[AppData.Clamp(this.timezone_, 0, LIGHTS.Length - 1)];
			for (int y = 0; y < this.heightNum_; y++)
			{
				for (int x = 0; x < this.widthNum_; x++)
				{
					this.lightMap_[y][x] = light;
				}
			}
		}

		/// <summary>How many computer cars run on this stage.</summary>
		public int GetNPCEntries()
		{
			return this.stages_[this.stage_][0];
		}

		/// <summary>
		/// Opens a window (x, y, w, h) on the course for a close view: the ground is filled (color,
		/// or the terrain's when int.MinValue), a border frame drawn, and the view zoomed by zoom
		/// tenths around the window's middle. DrawViewFactorEnd closes it.
		/// </summary>
		public void DrawViewFactorBegin(Graphics g, int x, int y, int w, int h, int zoom, int border, int color)
		{
			g.SetColor(60, 60, 60);
			g.FillRect(x - border, y - border, w + border * 2, h + border * 2);
			g.PushClip(x, y, w, h);
			if (color == int.MinValue)
			{
				g.SetColor(110, 160, 80);
			}
			else
			{
				g.SetColor(color);
			}
			g.FillRect(x, y, w, h);
			float scale = 1f + zoom / 10f;
			g.PushMatrix(Matrix.ScaleTemporary(scale, scale, x + w / 2f, y + h / 2f));
		}

		public void DrawViewFactorEnd(Graphics g)
		{
			g.PopMatrix();
			g.PopClip();
		}

		/// <summary>
		/// Packs the images of the chips on the map (the ground's too when withGround) into an
		/// atlas, padding pixels apart.
		/// </summary>
		public ImageAtlas[] CreateImageAtras(int padding, bool withGround)
		{
			List<Image> images = new List<Image>();
			List<int> models = new List<int>();
			for (int y = 0; y < this.heightNum_; y++)
			{
				for (int x = 0; x < this.widthNum_; x++)
				{
					ChipModel model = this.mapchips_[y][x][0].GetModel();
					if (model == null || models.Contains(model.id_) || (!withGround && model.id_ == MODEL_TERRAIN))
					{
						continue;
					}
					models.Add(model.id_);
					foreach (Image img in model.GetSeb().GetManager().img)
					{
						if (img != null && !images.Contains(img))
						{
							images.Add(img);
						}
					}
				}
			}
			return new ImageAtlas[] { new ImageAtlas(images.ToArray(), padding) };
		}

		/// <summary>Lets go of the cells and their recorded meshes.</summary>
		public void Dispose()
		{
			for (int y = 0; y < this.heightNum_; y++)
			{
				for (int x = 0; x < this.widthNum_; x++)
				{
					foreach (MapChip c in this.mapchips_[y][x])
					{
						c.mesh_ = null;
					}
				}
			}
			this.racers_.Clear();
			this.buildings_.RemoveAllElements();
		}
	}
}
