/*
 * Drives the MOBA battle scene the way a player would and checks the results. It covers coin
 * pickup, a shop summoned over a living enemy, buying through UI3Page, pause, resume and restart,
 * joystick and button input, camera follow and zoom, parallax, wall clamping and when a match
 * ends. Click presses a named button and then steps one frame so the handler's effects are
 * visible. OpenShop summons a shop and returns the first one listed. Cases that depend on random
 * prices or drops seed Unity's generator first.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static ToolExtender;

public class BattleTests
{
    static void Click(string button)
    {
        World.Find<Button>(button).OnPointerClick(new PointerEventData());
        Engine.Step();
    }

    static ControlXMB OpenShop(CtrlGameManager gm)
    {
        // XMBList[0] is read after 0.7 seconds of run time, so a shop must already be listed by
        // then; an empty list throws here, which means a living enemy has to be on the map.
        gm.SummonXMBProcess();
        Engine.Run(0.7f);
        return gm.XMBList[0];
    }

    [Fact]
    public void MobaHeroCollectsACoinBuysOverTheMerchAndPausesAndRestarts()
    {
        Random.InitState(2);
        var gm = World.Battle<CtrlGameManager>("MOBA", MapName.XiLuoTour, HeroName.LengZi, HeroName.PangGe);
        var hero = gm.Heros[0];
        // Both sides start exactly on their spawn transforms, PlayerTrans and EnemyTrans.
        Assert.Equal((gm.PlayerTrans.position.x, gm.EnemyTrans.position.x), (hero.transform.position.x, gm.Enemies[0].transform.position.x));

        // A coin born on the hero's position is collected within two steps and adds between 5 and
        // 14 money.
        PoolManager.PoolsArray["_Items"].BirthGameObject("Coin", hero.transform.position, Quaternion.identity);
        Engine.Step(2);
        Assert.InRange(hero.Money, 5, 14);

        var merch = OpenShop(gm).CMList[0];
        // With 100 coins the hero can always afford the merch, so the buy below must lower money
        // by exactly Price.
        hero.Money = 100;
        hero.transform.position = merch.transform.position;
        Engine.Step(2);
        Assert.True(UI3Page.Instance.BuyButton.gameObject.activeSelf);
        Assert.Equal(merch.Price + "", UI3Page.Instance.PriceText.text);
        // The purchase completes on pointer down with no frame step, and it hides the buy button
        // at once.
        UI3Page.Instance.BuyButton.OnPointerDown(new PointerEventData());
        Assert.Equal((100 - merch.Price, true, false), (hero.Money, merch.IsBought, UI3Page.Instance.BuyButton.gameObject.activeSelf));
        Assert.Equal(ItemFunc.SnackType.SuperXuRi, merch.CurSnackType);
        Assert.Equal(100, hero.XiXuePercent);
        var next = gm.XMBList[0].CMList[1];
        Engine.JoystickX = 1;
        // Walks right until the hero reaches the next merch, capped at 300 steps so a blocked hero
        // cannot loop forever.
        for (int i = 0; i < 300 && hero.transform.position.x < next.transform.position.x; i++) Engine.Step();
        Engine.JoystickX = 0;
        Engine.Step(2);
        Assert.Equal((true, next.Price + ""), (UI3Page.Instance.BuyButton.gameObject.activeSelf, UI3Page.Instance.PriceText.text));

        Click("Pause");
        // Pause sets timeScale to 0 and shows EndUI with its resume button.
        Assert.Equal((0f, true, true), (Time.timeScale, gm.EndUI.gameObject.activeSelf, gm.EndUI._ResumeBtn.gameObject.activeSelf));
        Click("Resume");
        Assert.Equal((1f, false), (Time.timeScale, gm.EndUI.gameObject.activeSelf));
        // Damaging the hero before the restart shows that restart refills HP to MaxHP as well as
        // returning the hero to spawn.
        hero.GetDamage(50);
        Click("Pause");
        Click("Restart");
        Assert.Equal((gm.PlayerTrans.position.x, hero.MaxHP, 1f), (hero.transform.position.x, hero.HP, Time.timeScale));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheJoystickAndButtonsDriveTheHeroAndTheCameraAndParallaxFollow()
    {
        Random.InitState(1);
        var gm = World.Battle<CtrlGameManager>("MOBA", MapName.XiLuoTour, HeroName.PangGe, HeroName.PangGe);
        var hero = gm.Heros[0];
        Engine.JoystickX = -1;
        Engine.Run(0.5f);
        // Moving left also flips the hero, so transform.right points toward negative x.
        Assert.True(hero.transform.position.x < gm.PlayerTrans.position.x && hero.transform.right.x < 0);
        Engine.JoystickX = 1;
        Engine.Step(2);
        Engine.JoystickX = 0;
        Assert.True(hero.transform.right.x > 0);

        Click("Attack");
        Assert.True(hero.IsAttacking);
        Click("Jump");
        Engine.Run(0.3f);
        Assert.True(hero.IsJumping && hero.transform.position.y > 1.5f);
        Click("Special");
        Assert.True(hero.IsSpecial);
        Engine.Run(8f);
        var special = World.Find<Image>("Special");
        Assert.False(gm.SpecialButton.interactable);
        // The button fill tracks the remaining cooldown as 1 - _CDTimer / 10; for example,
        // _CDTimer 7 gives 0.3, which lies inside the 0.2 to 0.4 band expected after 8 s.
        Assert.Equal(1 - hero._CDTimer / 10, special.fillAmount, 3);
        Assert.InRange(special.fillAmount, 0.2f, 0.4f);

        // The camera keeps z at -10, stays within half a unit of the hero on x, and starts at
        // orthographic size 6.
        var cam = Camera.main.transform.position;
        Assert.InRange(cam.x - hero.transform.position.x, -0.5f, 0.5f);
        Assert.Equal(-10, cam.z);
        Assert.Equal(6, Camera.main.orthographicSize, 3);
        // The size eases toward its target: after 0.2 s it lies between 6 and 3, and 2 s later it
        // has settled at 3.
        ControlCamera.Instance.Size = 3;
        Engine.Run(0.2f);
        Assert.InRange(Camera.main.orthographicSize, 3.1f, 5.9f);
        Engine.Run(2);
        Assert.Equal(3, Camera.main.orthographicSize, 2);

        hero.transform.position = new Vector3(11, 1, 0);
        Engine.Run(4);
        var layer = GameObject.Find("Parallax").transform.position;
        cam = Camera.main.transform.position;
        // The parallax layer sits at cam.x * 0.5 + 4; for example, a camera at x 11 puts the layer
        // at 9.5. Its y stays 4 and its z stays 0.
        Assert.Equal(cam.x * 0.5f + 4, layer.x, 1);
        Assert.Equal((4f, 0f), (layer.y, layer.z));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheShopOpensInsideTheWallsOnlyOverALivingEnemy()
    {
        var gm = World.Battle<CtrlGameManager>("MOBA", MapName.WormHole, HeroName.LengZi, HeroName.PangGe);
        // -14 comes back as -10 and 14 as 10, while 13 comes back unchanged.
        Assert.Equal(-10, gm.GetXInsideWall(new Vector3(-14, 0, 0)).x);
        Assert.Equal(10, gm.GetXInsideWall(new Vector3(14, 0, 0)).x);
        Assert.Equal(13, gm.GetXInsideWall(new Vector3(13, 0, 0)).x);

        var enemy = gm.Enemies[0];
        // With its only enemy dead, no shop is summoned; once that enemy is alive at x 20, the
        // single shop appears at x 10 with its y taken from XMBTrans.
        enemy.IsDead = true;
        gm.SummonXMBProcess();
        Assert.Empty(gm.XMBList);
        enemy.IsDead = false;
        enemy.transform.position = new Vector3(20, 1, 0);
        gm.SummonXMBProcess();
        Assert.Equal(new Vector3(10, gm.XMBTrans.position.y, 0), Assert.Single(gm.XMBList).transform.position);
    }

    [Fact]
    public void ALivingDummyDoesNotKeepItsSideInTheMatch()
    {
        var gm = World.Battle<CtrlGameManager>("MOBA", MapName.WormHole, HeroName.LiuZi, HeroName.PangGe, HeroName.LengZi);
        var hero = gm.Heros[0];
        // The dummy joins Heros, giving a count of 2, yet it does not keep the hero's side in the
        // match: killing one enemy leaves the match running, while killing the hero ends it even
        // though the dummy still lives.
        PoolManager.PoolsArray["_Items"].BirthGameObject("Dummie", hero.transform.position, Quaternion.identity)
            .GetComponent<ControlDummie>().AfterEnable(hero, 5, ControlDummie.DummieType.Green);
        Assert.Equal(2, gm.Heros.Count);
        gm.Enemies[0].GetDamage(1e6f);
        Assert.False(gm.IsEndGame);
        hero.GetDamage(1e6f);
        Assert.True(gm.IsEndGame);
    }

    [Fact]
    public void AMerchIsPaidForOnceFreeUnderSheZhangAndTheLastSaleClosesTheShop()
    {
        Random.InitState(2);
        var gm = World.Battle<CtrlGameManager>("MOBA", MapName.WormHole, HeroName.LengZi, HeroName.PangGe);
        var hero = gm.Heros[0];
        var xmb = OpenShop(gm);
        hero.Money = 100;
        Assert.True(xmb.CMList[0].BuyThis(hero));
        // A second BuyThis on a merch already bought returns false and takes no more money.
        Assert.False(xmb.CMList[0].BuyThis(hero));
        Assert.Equal(100 - xmb.CMList[0].Price, hero.Money);
        // With SheZhangProb at 100 the next purchase is free, so money stays at 100 minus the
        // first price.
        hero.SheZhangProb = 100;
        xmb.CMList[1].BuyThis(hero);
        Assert.Equal(100 - xmb.CMList[0].Price, hero.Money);
        Assert.True(xmb.IsOn);
        // Buying the last of the three merch switches the shop off, and after about a second it is
        // removed from XMBList.
        xmb.CMList[2].BuyThis(hero);
        Assert.False(xmb.IsOn);
        Engine.Run(1.1f);
        Assert.Empty(gm.XMBList);
    }
}
