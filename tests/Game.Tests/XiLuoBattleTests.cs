/*
 * Tests the XILUOBATTLE mode, which Duel sets up through GlobalFunc before loading the scene. The
 * tests cover the ninety-second duel, the XiLuo bind buff, and the result screen read from
 * HeroCount and EnemyCount. Each test destroys the ControlShooter objects before testing buffs or
 * counts, so that nothing else changes HP or the counts.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;
using static ToolExtender;

public class XiLuoBattleTests
{
    /// <summary>XILUOBATTLE as the dungeon-select screen hands it over: the player with a SheZhang, allies, the same enemies and a LengZi boss.</summary>
    static CtrlXiLuoBattleManager Duel(params HeroName[] allies)
    {
        World.Start();
        // Fixed seed so GetRandomHero gives the same heroes on every run.
        Random.InitState(4);
        var g = GlobalFunc.Instance;
        g.CurMapName = MapName.XiLuoTour;
        g.Player = g.GetRandomHero(HeroName.CaiDaoNiu);
        g.Player.Equips.Add(new EquipData(EquipName.SheZhang, Rarity.Lengend, 0.3f, 1));
        g.Allies = allies.Select(g.GetRandomHero).ToList();
        // Enemies mirror the allies in the same order and add a LengZi at the end. With two
        // allies, Enemies[2] is the LengZi.
        g.Enemies = allies.Append(HeroName.LengZi).Select(g.GetRandomHero).ToList();
        World.Load("XILUOBATTLE");
        return (CtrlXiLuoBattleManager)CtrlGameManager.Instance;
    }

    static GameObject[] Shooters() => Engine.AllObjects().Where(o => o.GetComponent<ControlShooter>()).ToArray();
    /// <summary>
    /// Reads XLIntense from the enemy's behaviour tree; the cast fails for units that are not
    /// ControlEnemy.
    /// </summary>
    static object Intense(CtrlUnit u) => ((ControlEnemy)u).Tree.GetVariable("XLIntense").GetValue();

    [Fact]
    public void TheDuelRunsNinetySecondsWithShootersIntentsAndRespawnsThenShowsTheResult()
    {
        var gm = Duel(HeroName.LengZi, HeroName.PangGe);
        // Heroes spawn on the left at x −6 and enemies on the right at x 6.
        Assert.Equal(-6, gm.Heros[0].transform.position.x, 0);
        Assert.Equal(6, gm.Enemies[2].transform.position.x, 0);
        // The mirrored player shares the player's Equips list, so the SheZhang chance of 0.3
        // carries over.
        Assert.Same(gm.Heros[0].CurHeroData.Equips, gm.Enemies[0].CurHeroData.Equips);
        Assert.Equal(0.3f, gm.Enemies[0].SheZhangProb);
        Assert.Equal(new object[] { 1f, 0f, 1f }, gm.Enemies.Select(Intense));
        Assert.NotNull(GameObject.Find("ENV1"));

        Engine.Run(0.5f);
        Assert.Equal(6, Shooters().Length);
        // Half a second into a ninety-second duel the timer reads 01:29.
        Assert.Equal("01:29", World.Find<TextMeshProUGUI>("Timer").text);

        World.Find<UnityEngine.UI.Button>("Pause").onClick.Invoke();
        var rows = Engine.AllObjects().Select(o => o.GetComponent<IntentItem>()).Where(r => r).ToArray();
        // The pause panel has one IntentItem row per ally, in ally order, and none for the player.
        Assert.Equal(new[] { "冷子", "胖哥" }, rows.Select(r => r._NameText.text));
        rows[1]._IntSlider.value = 0.8f;
        // Row i drives Heros[i + 1], because Heros[0] is the player.
        Assert.Equal(0.8f, Intense(gm.Heros[2]));
        gm.ResumeGame();

        var ally = gm.Heros[1];
        ally.GetDamage(1e6f);
        Assert.True(ally.IsDead);
        Engine.Run(3.1f);
        // A dead ally comes back at full HP after about three seconds.
        Assert.Equal((false, ally.MaxHP), (ally.IsDead, ally.HP));

        Engine.Run(90);
        Assert.Equal(0, Time.timeScale);
        Assert.True(gm.EndUI.gameObject.activeSelf);
        Assert.False(gm.EndUI._ResumeBtn.gameObject.activeSelf);
        Assert.Matches(@"^(本方|敌方|平局)\(\d+\)$", World.Find<TextMeshProUGUI>("Winner").text);
        Assert.True(gm.HeroCount + gm.EnemyCount > 0);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void XiLuoFreedInTimeCombosHealsAndCountsTimedOutStunsForOneSecond()
    {
        var gm = Duel();
        Engine.Step(8);
        foreach (var s in Shooters()) Object.Destroy(s);
        var hero = gm.Heros[0];
        hero.HP = hero.MaxHP / 2;
        for (int combo = 1; combo <= 2; combo++)
        {
            Engine.JoystickX = 1;
            hero.AddBuff(ControlBuff.BuffType.XiLuo, 3, Quaternion.identity, Vector3.one, Vector3.zero);
            float x = hero.transform.position.x;
            Engine.Press("Fire1");
            Engine.Step();
            Assert.True(UI0Page.Instance.Rou.localPosition.x < -9);
            // Capped at 20 presses so the test cannot hang if the bind never breaks.
            for (int i = 0; i < 20 && hero.IsXiLuo; i++)
            {
                Engine.Press("Fire1");
                Engine.Step();
            }
            // Holding the joystick right never moves a bound hero.
            Assert.Equal(x, hero.transform.position.x);
            Engine.JoystickX = 0;
            Engine.Step();
            // Combo 1 adds 1 to HeroCount and combo 2 adds 2, giving 1 and then 3.
            Assert.Equal((combo, combo == 1 ? 1 : 3, 0), (hero.XiLuoCombo, gm.HeroCount, gm.EnemyCount));
            Assert.False(UI0Page.Instance.Rou.parent.gameObject.activeSelf);
        }
        // The two freed combos raise HP from half to 0.65 of MaxHP.
        Assert.Equal(hero.MaxHP * 0.65f, hero.HP, 1);

        hero.AddBuff(ControlBuff.BuffType.XiLuo, 3, Quaternion.identity, Vector3.one, Vector3.zero);
        Engine.Run(3.1f);
        // A bind that times out resets the combo to 0, stuns the hero and adds nothing to
        // HeroCount.
        Assert.Equal((0, true, false, 3), (hero.XiLuoCombo, hero.IsStun, hero.IsXiLuo, gm.HeroCount));
        Engine.Run(1);
        // The stun ends about one second after the timeout.
        Assert.False(hero.IsStun);

        var enemy = gm.Enemies[0];
        enemy.AddBuff(ControlBuff.BuffType.XiLuo, 3, Quaternion.identity, Vector3.one, Vector3.zero);
        Engine.Run(1);
        // An enemy's AI breaks free on its own within a second, which scores for EnemyCount.
        Assert.Equal((false, 1, 1, 3), (enemy.IsXiLuo, enemy.XiLuoCombo, gm.EnemyCount, gm.HeroCount));

        // Freed on the frame its time runs out: the success counts once.
        var buff = hero.AddBuff(ControlBuff.BuffType.XiLuo, 3, Quaternion.identity, Vector3.one, Vector3.zero);
        while (hero.XiLuoNum > 1) { Engine.Press("Fire1"); Engine.Step(); }
        while (buff.Timer > Time.deltaTime) Engine.Step();
        Engine.Press("Fire1");
        Engine.Step();
        Assert.Equal((false, false, 1, 4), (hero.IsXiLuo, hero.IsStun, hero.XiLuoCombo, gm.HeroCount));
    }

    [Fact]
    public void TheResultReadsWinLossOrDrawFromTheCounts()
    {
        var gm = Duel();
        Engine.Step(8);
        foreach (var s in Shooters()) Object.Destroy(s);
        // IsEndGame is set first so that each EndGame call only shows the result.
        gm.IsEndGame = true;
        foreach (var (heroes, enemies, res, winner) in new[] { (5, 3, "胜利", "本方(5)"), (2, 4, "失败", "敌方(4)"), (4, 4, "平局", "平局(4)") })
        {
            gm.HeroCount = heroes;
            gm.EnemyCount = enemies;
            gm.EndGame(gm.Heros[0]);
            // After 1.7 s the winner label and the world-space result text are up; the end panel
            // follows within another 0.9 s.
            Engine.Run(1.7f);
            // The label names the side with the larger count, or a draw, followed by that count: 5
            // against 3 gives the hero side with (5).
            Assert.Equal(winner, World.Find<TextMeshProUGUI>("Winner").text);
            Assert.Contains(Engine.AllObjects(), o => o.activeInHierarchy && o.GetComponent<TextMeshPro>()?.text == res);
            Engine.Run(0.9f);
            Assert.True(gm.EndUI.gameObject.activeSelf);
            gm.ResumeGame();
        }
    }
}
