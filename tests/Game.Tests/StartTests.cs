/*
 * Checks the starter save written on a first start: six heroes at level 10, 3000 coins, three maps
 * and one equip. It then checks that a coin change survives a reload of StartScene, and that a
 * save carrying an older DataVer is replaced on load by a fresh starter save at the current
 * Version.
 */
using System.Linq;
using CI.QuickSave;
using CI.QuickSave.Core.Storage;
using UnityEngine;
using Xunit;
using static ToolExtender;

public class StartTests
{
    [Fact]
    public void FirstStartWritesTheStarterSaveAndLaterStartsLoadIt()
    {
        World.Start();
        var save = QuickSaveReader.Create("Player").Read<PlayerData>("Info");
        Assert.Equal(new[] { HeroName.CaiDaoNiu, HeroName.LengZi, HeroName.PangGe, HeroName.LongGe, HeroName.LiuZi, HeroName.TieDan }, save.Heros.Select(h => h.HeroID));
        Assert.All(save.Heros, h => Assert.Equal(10, h.Level));
        Assert.Equal(3000, save.Coin);
        Assert.Equal(new[] { MapName.WormHole, MapName.InfinityHole, MapName.XiLuoTour }, save.Maps);
        var equip = Assert.Single(save.Equips);
        Assert.Equal((EquipName.NaiZou, Rarity.Lengend, 11.45f), (equip.EID, equip.Rarity, equip.Power));

        // The -1000 change is saved, so the reload reads back 2000.
        GlobalFunc.Instance.ModifyCoin(-1000);
        World.Load("StartScene");
        Assert.Equal(2000, GlobalFunc.Instance.CurPlayer.Coin);

        var writer = QuickSaveWriter.Create("Player");
        // Writing a DataVer one below Version makes the next load rewrite the save, so coins
        // return to 3000.
        GlobalFunc.Instance.CurPlayer.DataVer = Version - 1;
        writer.Write("Info", GlobalFunc.Instance.CurPlayer);
        writer.Commit();
        World.Load("StartScene");
        Assert.Equal((Version, 3000), (GlobalFunc.Instance.CurPlayer.DataVer, GlobalFunc.Instance.CurPlayer.Coin));
        Assert.True(FileAccess.Exists("Player", false));
        Assert.Empty(Engine.Errors);
    }
}
