using Xunit;
namespace tests { public class J3Scratch { [Fact] public void S() { var a = GameRuleTests.NewGame(); string s=""; for (int i=0;i<a.mapFactory_.buildings_.Size();i++){ var b=(game.map.Building)a.mapFactory_.buildings_.ElementAt(i); s+=b.GetName()+" "+b.mapchip_.GetDrawX()+","+b.mapchip_.GetDrawY()+"; ";} s += " m214=" + (a.chipModels_[214]==null); Assert.Equal("", s);} } }
