using game.map;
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
		Map map = apdat.LoadMap("factory.mab", false, null);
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
		Map loaded = apdat.LoadMap("factory.mab", false, null);
		loaded.Deserialize(new java.io.ByteArrayInputStream(os.ToByteArray()));
		Assert.Equal(map.buildings_.Size(), loaded.buildings_.Size());
		Assert.Equal(6, loaded.mapchips_[6][3][0].GetModelId());
		Assert.Same(((MapChipF)loaded.mapchips_[1][10][0]).GetBuilding(), loaded.modelBuildings_[208][0]);

		// removing the building puts the ground back
		loaded.Destruct(loaded.mapchips_[2][11][0], false, true, false);
		Assert.Equal(Map.MODEL_TERRAIN, loaded.mapchips_[1][10][0].GetModelId());
		Assert.Equal(before + 1, loaded.buildings_.Size());
	}
}
