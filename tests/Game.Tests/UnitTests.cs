/*
 * Checks that a MOBA battle on WormHole ends once its only enemy dies: the killing blow sets
 * IsEndGame, and about three seconds later the end screen shows with time frozen and no resume
 * button.
 */
using UnityEngine;
using Xunit;
using static ToolExtender;

public class UnitTests
{
    [Fact]
    public void KillingTheLastEnemyEndsTheMatchThroughEndGame()
    {
        var gm = World.Battle<CtrlGameManager>("MOBA", MapName.WormHole, HeroName.LengZi, HeroName.PangGe);
        var enemy = Assert.Single(gm.Enemies);
        enemy.GetDamage(enemy.MaxHP / 2);
        Assert.Equal(enemy.MaxHP / 2, enemy.HP, 3);
        enemy.GetDamage(enemy.MaxHP, 2);
        Assert.True(enemy.IsDead);
        Assert.Equal(0, enemy.HP);
        Assert.True(gm.IsEndGame);
        Engine.Run(3.1f);
        Assert.True(gm.EndUI.gameObject.activeSelf);
        Assert.Equal(0, Time.timeScale);
        Assert.False(gm.EndUI._ResumeBtn.gameObject.activeSelf);
    }
}
