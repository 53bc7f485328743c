/*
 * Plays the DUNGEON scene starting from the save that StartScene writes. Dungeon sets the map,
 * LiuZi as player and the named allies in GlobalFunc, as the selection screen would. Enter walks
 * right until the centre trigger starts a battle, Clear zeroes every enemy's HP, and Page reads
 * the result page as tier/exp/coin. The cases check tile recycling and wall placement, the pairs
 * summoned per tier, rewards written to the QuickSave file, the InfinityHole record, and the pause
 * and back paths.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CI.QuickSave;
using UnityEngine;
using Xunit;
using static ToolExtender;

public class DungeonTests
{
    /// <summary>DUNGEON as SelectDungeon hands it over: LiuZi from the save as player, the allies named.</summary>
    static CtrlDGManager Dungeon(MapName map, params HeroName[] allies)
    {
        World.Start();
        UnityEngine.Random.InitState(1);
        var g = GlobalFunc.Instance;
        g.CurMapName = map;
        g.Player = g.CurPlayer.Heros.Find(h => h.HeroID == HeroName.LiuZi);
        // Allies are looked up in the save's hero list; a name that is not there yields a null
        // entry.
        g.Allies = allies.Select(a => g.CurPlayer.Heros.Find(h => h.HeroID == a)).ToList();
        World.Load("DUNGEON");
        return (CtrlDGManager)CtrlGameManager.Instance;
    }

    /// <summary>The player walks right until the centre tile's trigger starts a battle.</summary>
    static void Enter(CtrlDGManager gm)
    {
        Engine.JoystickX = 1;
        // Capped at 500 steps; the half second run afterwards lets the newly started battle
        // settle.
        for (int i = 0; i < 500 && !gm.IsBattle; i++) Engine.Step();
        Engine.JoystickX = 0;
        Engine.Run(0.5f);
    }

    /// <summary>
    /// ToList copies the list first, so the loop is unaffected if zeroing an enemy's HP changes
    /// Enemies.
    /// </summary>
    static void Clear(CtrlDGManager gm) => gm.Enemies.ToList().ForEach(e => e.HP = 0);
    static string Page(CtrlDGManager gm) => $"{gm._ResultPage.TierText.text}/{gm._ResultPage.ExpText.text}/{gm._ResultPage.CoinText.text}";
    static PlayerData Save() => QuickSaveReader.Create("Player").Read<PlayerData>("Info");

    [Fact]
    public void ClearingTheLastWormHoleTierSavesTheDoubledResultAndUnlocksInfinityHole()
    {
        var gm = Dungeon(MapName.WormHole, HeroName.CaiDaoNiu);
        // Removing InfinityHole and saving is what makes its unlock at the end observable.
        GlobalFunc.Instance.CurPlayer.Maps.Remove(MapName.InfinityHole);
        GlobalFunc.Instance.SaveGameDir();
        Engine.Run(1.1f);
        Assert.Equal(3f, ControlCamera.Instance.Size);
        Assert.Equal("这会通向哪里?", GameObject.Find("ChatBubble").GetComponent<ChatBubble>().BubbleText.text);
        // The first two clears leave a SuperJianLiBao behind, while the third leaves none and ends
        // the run.
        for (int tier = 0; tier < 3; tier++)
        {
            Enter(gm);
            Assert.False(GameObject.Find("SuperJianLiBao"));
            Clear(gm);
            Assert.Equal(tier < 2, (bool)GameObject.Find("SuperJianLiBao"));
        }
        Assert.True(gm.IsEndGame);
        // The result 3/240/1000 is saved as 4000 coins (3000 plus 1000), and the player and
        // CaiDaoNiu rise from 810 EXP to 1050.
        Assert.Equal("3/240/1000", Page(gm));
        var save = Save();
        Assert.Equal(4000, save.Coin);
        Assert.Equal(new[] { HeroName.CaiDaoNiu, HeroName.LiuZi }, save.Heros.Where(h => h.EXP == 810 + 240).Select(h => h.HeroID));
        Assert.Contains(MapName.InfinityHole, save.Maps);
        Assert.NotEmpty(gm.EquipsGot);
        // The save keeps the starting equip plus one entry for each equip won.
        Assert.Equal(1 + gm.EquipsGot.Count, save.Equips.Count);
        Engine.Run(3.1f);
        Assert.True(gm.EndUI.gameObject.activeSelf);
        Assert.Equal("3/240/1000", Page(gm));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheCentreTriggerMovesTheLeftmostTileRightAndSummonsTheTierOutsideBattleOnly()
    {
        var gm = Dungeon(MapName.WormHole);
        var map = ControlMap.Instance;
        // _CurTiles is private, so it is read through reflection.
        var tiles = (List<ControlTile>)typeof(ControlMap).GetField("_CurTiles", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(map);
        float[] Xs() => tiles.Select(t => t.transform.position.x).ToArray();
        // Five tiles 20 apart; entering moves the leftmost tile (-40) to the right end (60), and
        // the walls then stand at -10 and 30.
        Assert.Equal(new float[] { -40, -20, 0, 20, 40 }, Xs());
        gm.Heros[0].Money = 7;
        Enter(gm);
        Assert.Equal(new float[] { -20, 0, 20, 40, 60 }, Xs());
        Assert.Equal(new float[] { -10, 30 }, gm.Walls.Select(w => w.transform.position.x));
        Assert.Equal(new[] { HeroName.CaiDaoNiu, HeroName.PangGe }, gm.Enemies.Select(e => e.CurHeroData.HeroID));
        // Each summoned enemy copies the player's money, 7 here.
        Assert.All(gm.Enemies, e => Assert.Equal(7, e.Money));
        Assert.All(gm.Enemies, e => Assert.InRange(e.transform.position.x, 20, 25));

        // Calling AdjustPos by hand, whether during the battle or after it is cleared, leaves
        // every tile in place; only walking in again shifts them.
        map.StartCoroutine(map.AdjustPos(tiles[2]));
        Engine.Run(0.2f);
        Assert.Equal(new float[] { -20, 0, 20, 40, 60 }, Xs());
        Clear(gm);
        map.StartCoroutine(map.AdjustPos(tiles[3]));
        Engine.Run(0.2f);
        Assert.Equal(new float[] { -20, 0, 20, 40, 60 }, Xs());

        Enter(gm);
        Assert.Equal(new float[] { 0, 20, 40, 60, 80 }, Xs());
        Assert.Equal(new float[] { 10, 50 }, gm.Walls.Select(w => w.transform.position.x));
        // The next tier moves the walls to 10 and 50 and summons a different pair.
        Assert.Equal(new[] { HeroName.LongGe, HeroName.TieDan }, gm.Enemies.Select(e => e.CurHeroData.HeroID));
    }

    [Fact]
    public void InfinityHoleGoesOnTillTheHeroFallsThenSavesWithoutBonusKeepingTheHigherRecord()
    {
        var gm = Dungeon(MapName.InfinityHole, HeroName.LengZi);
        for (int tier = 0; tier < 2; tier++)
        {
            Enter(gm);
            Clear(gm);
            // In InfinityHole a cleared tier ends neither the run nor the battle, and 3.1 s later
            // the background shows one of the DGColors.
            Assert.False(gm.IsEndGame || gm.IsBattle);
            Engine.Run(3.1f);
            Assert.Contains((Color32)gm.BGs[0].color, DGColors);
        }
        Enter(gm);
        // An ally's death leaves the run going; the player's death ends it at once, with no step.
        gm.Heros[1].HP = 0;
        Engine.Run(0.1f);
        Assert.False(gm.IsEndGame);
        gm.Heros[0].HP = 0;
        Assert.True(gm.IsEndGame);
        Assert.Equal("3/120/500", Page(gm));
        // Three tiers pay 500 coins, giving 3500, and the record becomes 2; the later run pays
        // 200, giving 3700, and the record stays 2 because it was not beaten.
        Assert.Equal((3500, 2), (Save().Coin, Save().InfinityRecord));
        Engine.Run(3.1f);
        Assert.True(gm.EndUI.gameObject.activeSelf);
        Assert.False(gm.EndUI._ResumeBtn.gameObject.activeSelf);

        // Allies are emptied before the load steps run, and the manager is fetched again because
        // the reloaded scene builds a new one.
        gm.BackToPage("DUNGEON");
        GlobalFunc.Instance.Allies = new List<HeroData>();
        Engine.Step(2);
        gm = (CtrlDGManager)CtrlGameManager.Instance;
        Enter(gm);
        Clear(gm);
        Enter(gm);
        gm.Heros[0].HP = 0;
        Assert.Equal("2/55/200", Page(gm));
        Assert.Equal((3700, 2), (Save().Coin, Save().InfinityRecord));
    }

    [Fact]
    public void PauseShowsTheRunSoFarAndBackSavesIt()
    {
        var gm = Dungeon(MapName.WormHole);
        // Backing out before any battle pauses time and shows an empty run, 0/0/0.
        UI0Page.Instance.BackButton.onClick.Invoke();
        Engine.Step();
        Assert.Equal((0f, "0/0/0"), (Time.timeScale, Page(gm)));
        gm.EndUI._ResumeBtn.onClick.Invoke();
        Assert.Equal((1f, false), (Time.timeScale, gm.EndUI.gameObject.activeSelf));
        Enter(gm);
        Clear(gm);
        Enter(gm);
        // Leaving mid-run shows and saves the run so far: 2/55/200 adds 200 to the 3000 starting
        // coins.
        gm.BackToPage("SelectDungeon");
        Assert.Equal("2/55/200", Page(gm));
        Engine.Step(2);
        Assert.Equal(("SelectDungeon", 3200), (Engine.CurrentScene, Save().Coin));
    }
}
