using game.map;
using game.ui;
using kairo.unity.surface;
using main;
using Xunit;

public class MapTests
{
	private static AppData Data()
	{
		AppData apdat = AppData.GetInstance();
		if (apdat.chipModels_ == null)
		{
			apdat.LoadData();
		}
		return apdat;
	}

	[Fact]
	public void FactoryBuildsLinksAndKeepsItsBuildingsInTheSave()
	{
		AppData apdat = Data();
		Map map = Map.Load("factory.mab", false, null);
		map.NewGame();
		int before = map.buildings_.Size();
		Assert.True(before > 0);
		Assert.Equal(Map.MODEL_FACTORY, map.GetFactoryChip().model_.id_);
		// the road along row 8 starts at the gate and is joined to it all along
		Assert.True(map.linkGateMap_[8][0]);
		Assert.True(map.linkGateMap_[8][11]);
		Assert.False(map.linkGateMap_[7][0]);

		// a flower bed next to the lab raises the lab's environment
		Building lab = map.modelBuildings_[204][0];
		int env = lab.environment_;
		Assert.NotNull(map.Build(6, 3, 6, null, false));
		Assert.Equal(env + apdat.chipModels_[6].environment_, lab.environment_);

		// a building under construction finishes when its time is skipped
		Building labo = map.Build(208, 11, 2, null, true);
		Assert.NotNull(labo);
		Assert.True(labo.IsConstructing());
		labo.BuildEnd(false);
		Assert.False(labo.IsConstructing());
		Assert.Equal(before + 2, map.buildings_.Size());

		java.io.ByteArrayOutputStream os = new java.io.ByteArrayOutputStream();
		map.Serialize(os);
		Map loaded = Map.Load("factory.mab", false, null);
		loaded.Deserialize(new java.io.ByteArrayInputStream(os.ToByteArray()));
		Assert.Equal(map.buildings_.Size(), loaded.buildings_.Size());
		Assert.Equal(6, loaded.mapchips_[6][3][0].GetModelId());
		Assert.Same(((MapChipF)loaded.mapchips_[1][10][0]).GetBuilding(), loaded.modelBuildings_[208][0]);

		// removing the building puts the ground back
		loaded.Destruct(loaded.mapchips_[2][11][0], false, true, false);
		Assert.Equal(Map.MODEL_TERRAIN, loaded.mapchips_[1][10][0].GetModelId());
		Assert.Equal(before + 1, loaded.buildings_.Size());
	}

	[Fact]
	public void CourseStagesAndCellLocation()
	{
		Data();
		Map course = Map.Load("course00.mab", true, null);
		Assert.False(course.isFactory_);
		Assert.Equal(3, Map.GetStagesNum(System.IO.File.ReadAllBytes(System.IO.Path.Combine(System.AppContext.BaseDirectory, "res", "map", "course00.mab"))));
		course.Setup(1, true);
		Assert.Equal(7, course.GetNPCEntries());
		Assert.Equal(3, course.courseDirection_);
		int[] iso = AppData.GetInstance().GetCellCenter(4, 2);
		int[] cell = course.GetCellLocation(iso[0], iso[1]);
		Assert.Equal(new int[] { 4, 2 }, cell);
	}

	[Fact]
	public void SwipeBoxSelectsThenDecides()
	{
		Data();
		kairo.unity.ui.Graphics g = new kairo.unity.ui.Graphics();
		SwipeBox box = new SwipeBox();
		box.Init(40, 40, 10, 2, true);
		box.Draw(g, 0, 0, 200, 40, (gr, x, y, w, h, item) => { });
		SwipeBox.SwipeItem item1 = box.GetItems()[1];
		TouchComponent area = new TouchComponent();
		area.id = -99;
		TouchEvent click = new TouchEvent(area, TouchEvent.TYPE_CLICK, item1.x_ + 5, item1.y_ + 5);
		Assert.False(box.OnTouchEvent(click));
		Assert.Equal(1, box.GetSelect());
		Assert.Equal(-1, box.GetDecide());
		box.Draw(g, 0, 0, 200, 40, null);
		item1 = box.GetItems()[1];
		Assert.False(box.OnTouchEvent(new TouchEvent(area, TouchEvent.TYPE_CLICK, item1.x_ + 5, item1.y_ + 5)));
		Assert.Equal(1, box.GetDecide());
		box.CancelDecide();
		Assert.Equal(-1, box.GetDecide());
	}
}
