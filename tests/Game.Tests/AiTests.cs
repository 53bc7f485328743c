/*
 * Runs headless battles through the Engine and World helpers to check how AI-driven units behave.
 * One case has an enemy close in on the nearest hero and damage it. The other has an ally trail
 * the player and then press its own way out of the XiLuo state. Each case seeds Unity's random
 * generator first so every roll repeats, and each ends by asserting that the engine logged no
 * errors.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static ToolExtender;

public class AiTests
{
    [Fact]
    public void AnEnemyWalksToTheNearestHeroAndHitsIt()
    {
        Random.InitState(1);
        var gm = World.Battle<CtrlGameManager>("MOBA", MapName.WormHole, HeroName.PangGe, HeroName.LengZi);
        CtrlUnit hero = gm.Heros[0], enemy = gm.Enemies[0];
        Engine.Run(4);
        Assert.InRange(enemy.transform.position.x - hero.transform.position.x, -1.5f, 1.5f);
        Assert.True(hero.HP < hero.MaxHP);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AnAllyFollowsThePlayerAndMashesItselfOutOfXiLuo()
    {
        Random.InitState(1);
        World.Start();
        var g = GlobalFunc.Instance;
        // The MOBA scene builds its units from the roster held in GlobalFunc, so player, allies
        // and enemies must be set before World.Load.
        g.Player = g.GetRandomHero(HeroName.LiuZi);
        g.Allies = new List<HeroData> { g.GetRandomHero(HeroName.LengZi) };
        g.Enemies = new List<HeroData>();
        World.Load("MOBA");
        CtrlUnit hero = CtrlGameManager.Instance.Heros[0], ally = CtrlGameManager.Instance.Heros[1];
        Engine.JoystickX = 1;
        Engine.Run(2);
        Engine.JoystickX = 0;
        Engine.Run(2);
        // Once the joystick is released, the ally has stopped between 0 and 2 units behind the
        // player on x.
        Assert.InRange(hero.transform.position.x - ally.transform.position.x, 0, 2);

        ((ControlEnemy)ally).Tree.SetVariableValue("XLIntense", 1f);
        ItemFunc.ItemEffect(ItemFunc.SnackType.LuoSi, ally);
        Assert.True(ally.IsXiLuo);
        Engine.Run(2.5f);
        // Freed by its own presses (XiLuoNum 15), each press's LuoSi drop flew back as fury.
        Assert.Equal((false, 15), (ally.IsXiLuo, ally.FuryLevel));
        Assert.Empty(ally._CurBuffs);
        Assert.Empty(Engine.Errors);
    }
}
