/*
 * Drives the SelectDungeon screen: opening a quest builds a card for each saved hero, card clicks
 * cycle each card's ChooseStatus, and Next stores the team in GlobalFunc before changing scene.
 * Quest clicks a quest and then steps the frames InitCards spreads its work over before reading
 * the cards. Named searches every object the engine holds, and Tip returns null while the tip is
 * hidden.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static ToolExtender;

public class SelectDungeonTests
{
    /// <summary>
    /// First throws when no object has the given name.
    /// </summary>
    static GameObject Named(string name) => Engine.AllObjects().First(g => g.name == name);
    static void Click(string name) => Click(Named(name));
    static void Click(Component c) => Click(c.gameObject);
    static void Click(GameObject g)
    {
        g.GetComponent<Button>().OnPointerClick(new PointerEventData());
        Engine.Step();
    }
    /// <summary>Clicks a quest and runs the frames InitCards spreads the cards over.</summary>
    static CardView[] Quest(string name)
    {
        Click(name);
        Engine.Step(10);
        var content = Named("CardContent").transform;
        return Enumerable.Range(0, content.childCount).Select(i => content.GetChild(i).GetComponent<CardView>()).ToArray();
    }
    static ChooseStatus[] Statuses(CardView[] cards) => cards.Select(c => c.CurStatus).ToArray();
    static string Tip() => Named("Tip").activeSelf ? Named("Tip").GetComponent<TextMeshProUGUI>().text : null;

    [Fact]
    public void WormHoleTeamOfLiuZiAndTwoAlliesGoesToTheDungeon()
    {
        World.Start();
        World.Load("SelectDungeon");
        var cards = Quest("WormHole");
        // LiuZi comes first as player in WormHole, and its card is locked.
        Assert.Equal(new[] { HeroName.LiuZi, HeroName.CaiDaoNiu, HeroName.LengZi, HeroName.PangGe, HeroName.LongGe, HeroName.TieDan }, cards.Select(c => c.CurHD.HeroID));
        Assert.False(cards[0].GetComponent<Button>().interactable);
        Click(cards[1]);
        Click(cards[2]);
        Engine.Sounds.Clear();
        Click(cards[3]);
        // A third ally is over the limit of 2: it stays Off, the tip shows and the damn sound
        // plays.
        Assert.Equal(new[] { ChooseStatus.Player, ChooseStatus.Ally, ChooseStatus.Ally, ChooseStatus.Off, ChooseStatus.Off, ChooseStatus.Off }, Statuses(cards));
        Assert.Equal("本副本队友上限为2人", Tip());
        Assert.Equal(new[] { "Sounds/damn" }, Engine.Sounds);
        // Dropping LengZi and taking PangGe gives the team CaiDaoNiu and PangGe.
        Click(cards[2]);
        Click(cards[3]);
        Named("Day").GetComponent<Toggle>().isOn = true;
        Click("Next");
        // The scene change shows up only after one more step.
        Engine.Step();
        var g = GlobalFunc.Instance;
        Assert.Equal(("DUNGEON", HeroName.LiuZi, true), (Engine.CurrentScene, g.Player.HeroID, g.IsDayTime));
        Assert.Equal(new[] { HeroName.CaiDaoNiu, HeroName.PangGe }, g.Allies.Select(h => h.HeroID));
    }

    [Fact]
    public void FreeMapsCycleOffAllyPlayerOffWithOnePlayerAndXiLuoTourRollsEnemies()
    {
        World.Start();
        World.Load("SelectDungeon");
        var cards = Quest("XiLuoTour");
        Assert.Equal(ChooseStatus.Player, cards[0].CurStatus);
        Click(cards[1]);
        Assert.Equal(ChooseStatus.Ally, cards[1].CurStatus);
        Click(cards[1]);
        // On a free map, clicking cycles a card Off, Ally, Player, Off; making a second card
        // Player turns the first Off and sets GlobalFunc.Player.
        Assert.Equal(new[] { ChooseStatus.Off, ChooseStatus.Player }, Statuses(cards).Take(2));
        Assert.Same(cards[1].CurHD, GlobalFunc.Instance.Player);
        Click(cards[1]);
        Assert.Equal((ChooseStatus.Off, null), (cards[1].CurStatus, GlobalFunc.Instance.Player));
        Click("Next");
        // With no player chosen, Next stays on this scene and shows the tip.
        Assert.Equal(("SelectDungeon", "你没有选择玩家"), (Engine.CurrentScene, Tip()));

        Click(cards[0]);
        Click(cards[0]);
        Click(cards[2]);
        Click("Next");
        Engine.Step();
        var g = GlobalFunc.Instance;
        Assert.Equal(("XILUOBATTLE", HeroName.CaiDaoNiu, HeroName.PangGe), (Engine.CurrentScene, g.Player.HeroID, Assert.Single(g.Allies).HeroID));
        // XiLuoTour rolls two enemies at levels 10 and 15, the second being LengZi.
        Assert.Equal(new[] { 10, 15 }, g.Enemies.Select(h => h.Level));
        Assert.Equal(HeroName.LengZi, g.Enemies[1].HeroID);
    }

    [Fact]
    public void WithoutLiuZiWormHoleOnlyTipsAndWithoutItsMapInfinityHoleStaysLocked()
    {
        World.Start();
        var g = GlobalFunc.Instance;
        g.RemoveHeroData(HeroName.LiuZi);
        g.CurPlayer.Maps.Remove(MapName.InfinityHole);
        g.SaveGameDir();
        World.Load("SelectDungeon");
        var infinity = Named("InfinityHole");
        // Without its map, InfinityHole's button is disabled, its record text is empty and
        // clicking it builds no cards.
        Assert.Equal((false, ""), (infinity.GetComponent<Button>().interactable, infinity.GetComponent<QuestSlot>().RecordText.text));
        Assert.Empty(Quest("InfinityHole"));

        Engine.Sounds.Clear();
        Assert.Empty(Quest("WormHole"));
        Assert.Equal(("缺少本副本必要英雄卡", true), (Tip(), Named("QuestView").activeSelf));
        Assert.Equal(new[] { "Sounds/damn" }, Engine.Sounds);
        // The tip is still up at 2.8 s and gone by 4.5 s.
        Engine.Run(2.8f);
        Assert.NotNull(Tip());
        Engine.Run(1.7f);
        Assert.Null(Tip());

        // the failed quest leaves no cards behind, so the next quest builds its own
        var cards = Quest("XiLuoTour");
        Assert.Equal((5, ChooseStatus.Player), (cards.Length, cards[0].CurStatus));
        // The first Back clears the cards but stays in QuestView; the second leaves for StartScene
        // after one more step.
        Click("Back");
        Assert.Equal((0, true), (Named("CardContent").transform.childCount, Named("QuestView").activeSelf));
        Click("Back");
        Engine.Step();
        Assert.Equal("StartScene", Engine.CurrentScene);
    }
}
