using System;
using System.IO;
using data;
using game;
using main;
using Xunit;

namespace tests
{
	/// <summary>The data tables: loading their files, and their state through a save.</summary>
	public class DataTests
	{
		private static string[] Row(string file, int id)
		{
			foreach (string line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "res", "data", file)))
			{
				string[] cells = line.Split('\t');
				if (!line.StartsWith("#") && cells[0] == id.ToString())
				{
					return cells;
				}
			}
			throw new Xunit.Sdk.XunitException("no row " + id + " in " + file);
		}

		[Fact]
		public void TablesReadTheirRowsIntoTheFieldsTheGameUses()
		{
			AppData apdat = AppData.GetInstance();
			apdat.LoadData();

			// rows stand at their ids; ids that no row has are empty
			string[] car = Row("car.txt", 18);
			CarData carData = apdat.carData_[18];
			Assert.Equal(car[1], carData.name_);
			Assert.Equal(int.Parse(car[3]), carData.bodyStyle_);
			int[] specks = new int[CarData.SPECK_END];
			for (int i = 0; i < specks.Length; i++)
			{
				specks[i] = carData.GetSpeck(i, null, false, false);
			}
			Assert.Equal(Array.ConvertAll(car[23].Split(','), int.Parse), specks);
			Assert.Same(apdat.skillData_[int.Parse(car[24])], carData.GetFeature());
			Assert.Null(apdat.carData_[4]);

			string[] item = Row("item.txt", 300);
			Assert.Equal(item[1], apdat.itemData_[300].name_);
			Assert.Equal(int.Parse(item[2]), apdat.itemData_[300].category_);

			string[] lot = Row("lot.txt", 2);
			Assert.Equal(lot[1], apdat.lotData_[2].name_);
			Assert.Equal(Array.ConvertAll(lot[6].Split(','), int.Parse), apdat.lotData_[2].ratios_);
			Assert.Equal(int.Parse(lot[3]), apdat.lotData_[2].coin_);

			string[] parts = Row("parts.txt", 2);
			Assert.Equal(parts[1], apdat.partsData_[2].name_);
			Assert.Same(apdat.partsTypeData_[int.Parse(parts[2])], apdat.partsData_[2].GetPartsType());
			Assert.Equal(Array.ConvertAll(parts[23].Split('&')[1].Split(','), int.Parse), apdat.partsData_[2].performance_[1]);
		}

		[Fact]
		public void SavedGameKeepsTheTablesStateAfterPlay()
		{
			AppData apdat = GameRuleTests.NewGame();
			long money = apdat.AddMoney(4321, false);
			apdat.itemData_[200].AddStock(3);
			int bananas = apdat.itemData_[200].GetStock();
			apdat.itemData_[300].ChangeState(ItemData.STATE_COMPLETE);
			apdat.carData_[0].tuneCount_[1] = 2;
			Character chara = apdat.characters_[1];
			chara.LevelUp();
			chara.exp_ = 17;
			int level = chara.level_;
			EntryData entry = apdat.entryData_[0];
			entry.highRank_ = 1;
			entry.championCount_ = 2;
			Car car = apdat.garage_[0];
			car.SetLevel(5);
			car.SetEquip(0, new Parts(apdat.partsData_[0], apdat.teamData_[0]));
			int speed = car.GetSpeck(CarData.SPECK_SPEED);
			Group group = apdat.groups_[0];
			group.SetCar(car);
			group.SetMechanicWork(Group.WORK_ANALYSIS, 1234, true);
			// a training the training screen queued (paid event: status ups, stamina, income) goes into the save too
			TrainingData training = apdat.trainingData_[3];
			int[] ups = apdat.GetTrainingUpStatus(training, chara, false, null, out bool big);
			int[] status = (int[])chara.status_.Clone();
			int energy = chara.energy_;
			ReserveTask task = new ReserveTask(ReserveTask.Type.Training);
			task.AddData(new DataPack(chara), new DataPack(training));
			task.AddArgs(ups);
			task.AddArgs(-training.GetCost(chara));
			apdat.PushReserveTask(task);
			Assert.True(apdat.SaveGame(false));

			// as the program does when continuing: fresh tables, then the save
			apdat.LoadData();
			Assert.True(apdat.LoadGame());
			Assert.Equal(money, apdat.save_.lngs[0]);
			Assert.Equal(bananas, apdat.itemData_[200].GetStock());
			Assert.Equal(ItemData.STATE_COMPLETE, apdat.itemData_[300].state_);
			Assert.Equal(2, apdat.carData_[0].tuneCount_[1]);
			Assert.Equal(level, apdat.characters_[1].level_);
			Assert.Equal(17, apdat.characters_[1].exp_);
			Assert.Equal(1, apdat.entryData_[0].highRank_);
			Assert.Equal(2, apdat.entryData_[0].championCount_);
			car = apdat.garage_[0];
			Assert.Equal(5, car.level_);
			Assert.Same(apdat.partsData_[0], car.parts_[0].GetData());
			Assert.Equal(speed, car.GetSpeck(CarData.SPECK_SPEED));
			group = apdat.groups_[0];
			Assert.Same(car, group.car_);
			Assert.Equal(Group.WORK_ANALYSIS, group.mecWork_);
			Assert.Equal(1234, group.mecProgress_);

			apdat.ProcessReserveTask();
			chara = apdat.characters_[1];
			for (int i = 0; i < status.Length; i++)
			{
				Assert.Equal(status[i] + ups[i], chara.status_[i]);
			}
			Assert.Contains(ups, up => up > 0);
			Assert.Equal(energy - training.stamina_, chara.energy_);
			Assert.Equal(money - training.GetCost(chara), apdat.save_.lngs[0]);
		}
	}
}
