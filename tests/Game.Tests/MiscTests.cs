/*
 * Checks smaller scenes and services. These are the Snail tap minigame, a chat entry's text and
 * timestamp, storage permission requests at start, pooled objects coming back and being handed out
 * again reset, the select screen's fading tip, and the pool's bulk recover and destroy calls.
 * Click presses a named button and then steps one frame.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Android;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static ToolExtender;

public class MiscTests
{
    static void Click(string name) { World.Find<Button>(name).OnPointerClick(new PointerEventData()); Engine.Step(); }

    [Fact]
    public void SnailTapsMoveItUpOnceEachAndWinRaisesThenResetsIt()
    {
        World.Start();
        World.Load("Snail");
        var snail = GameObject.Find("LuoSi").transform;
        Click("Suck");
        Click("Suck");
        Engine.Run(0.2f);
        // After two taps the snail sits at -1.62, the PangGe animator got the Xiluo trigger, and
        // only one sound has played.
        Assert.Equal(-1.62f, snail.localPosition.y, 3);
        Assert.Equal(new[] { "Sounds/xiluo" }, Engine.Sounds);
        Assert.Equal("Xiluo", World.Find<Animator>("PangGe").LastTrigger);
        // After Win, a tap lifts the snail to 2.66 and disables Suck; two seconds later it is back
        // at -1.72 and clickable, with no further sound.
        Click("Win");
        Click("Suck");
        Engine.Run(1.1f);
        Assert.Equal(2.66f, snail.localPosition.y, 3);
        Assert.False(World.Find<Button>("Suck").interactable);
        Engine.Run(2);
        Assert.Equal((-1.72f, true), (snail.localPosition.y, World.Find<Button>("Suck").interactable));
        Assert.Single(Engine.Sounds);
    }

    [Fact]
    public void AChatEntryShowsNameContentAndTheTimeShown()
    {
        World.Start();
        var item = Object.Instantiate(Resources.Load<GameObject>("UIPrefabs/ChatItem"), GameObject.Find("ChatList").transform).GetComponent<View.ChatItem>();
        // The one-second margin lets the parsed timestamp fall slightly before the call and still
        // pass.
        var before = System.DateTime.Now.AddSeconds(-1);
        item.InitMessage("LiuZi", "hello");
        Assert.Equal(("LiuZi", "hello"), (item.NameText.text, item.ContentText.text));
        Assert.InRange(System.DateTime.Parse(item.TimestampText.text), before, System.DateTime.Now);
    }

    [Fact]
    public void StoragePermissionIsAskedWhenNotGrantedAndFocusLogsTheAnswer()
    {
        World.Start();
        // While the answer is deny, loading StartScene asks twice; once it is allow, a load asks
        // only once more.
        Permission.AnswerAllow = false;
        int asked = Permission.Requests;
        World.Load("StartScene");
        // PermissionCallback asks at Awake, PermissionManager again at Start as it is still not granted.
        Assert.Equal(asked + 2, Permission.Requests);
        Permission.AnswerAllow = true;
        World.Load("StartScene");
        Assert.Equal(asked + 3, Permission.Requests);
        var log = new System.IO.StringWriter();
        var console = System.Console.Out;
        // Console output is captured while Quiet is off so the focus log line can be compared; Out
        // is then restored for later output.
        System.Console.SetOut(log);
        Engine.Quiet = false;
        Engine.Focus(false);
        Engine.Focus(true);
        Engine.Quiet = true;
        System.Console.SetOut(console);
        Assert.Equal("[log] Storage write permission granted", log.ToString().Trim());
    }

    [Fact]
    public void PooledObjectsComeBackAndAreReusedResetAndTheTipFadesOnEachShow()
    {
        Random.InitState(1);
        var gm = World.Battle<CtrlGameManager>("MOBA", MapName.WormHole, HeroName.LengZi, HeroName.PangGe);
        var hero = gm.Heros[0];
        var fx = PoolManager.PoolsArray["_Particles"].BirthGameObject("CriStrike", Vector3.zero, Quaternion.identity);
        // The CriStrike effect is still active at 0.9 s and parked by 1.1 s, and the next birth
        // returns that same object.
        Engine.Run(0.9f);
        Assert.True(fx.activeSelf);
        Engine.Run(0.2f);
        Assert.False(fx.activeSelf);
        Assert.Same(fx, PoolManager.PoolsArray["_Particles"].BirthGameObject("CriStrike", Vector3.zero, Quaternion.identity));
        Engine.Run(0.9f);
        Assert.True(fx.activeSelf);
        var items = PoolManager.PoolsArray["_Items"];
        int money = hero.Money;
        var coin = items.BirthGameObject("Coin", hero.transform.position, Quaternion.identity);
        Engine.Step();
        Assert.False(coin.activeSelf);
        Assert.InRange(hero.Money - money, 5, 14);
        money = hero.Money;
        // The old x velocity is kept so the next step can show the reused coin received a new one.
        float vx = coin.GetComponent<Rigidbody2D>().velocity.x;
        Assert.Same(coin, items.BirthGameObject("Coin", hero.transform.position, Quaternion.identity));
        Engine.Step();
        Assert.InRange(hero.Money - money, 5, 14);
        // A reused coin is tossed again.
        Assert.NotEqual(vx, coin.GetComponent<Rigidbody2D>().velocity.x);

        World.Load("SelectDungeon");
        Click("WormHole");
        Engine.Run(0.2f);
        var cards = GameObject.Find("CardContent").transform;
        void Pick(int i) { cards.GetChild(i).GetComponent<Button>().OnPointerClick(new PointerEventData()); Engine.Step(); }
        Engine.Sounds.Clear();
        // Picks 1 and 2 fill the two ally places; pick 3 shows the tip at full alpha with one
        // sound. The tip fades to between 0.5 and 0.9 by 3.5 s and is hidden by 4.7 s.
        Pick(1); Pick(2); Pick(3);
        var tip = World.Find<CanvasGroup>("Tip");
        Assert.Equal((1f, "Sounds/damn"), (tip.alpha, Engine.Sounds.Single()));
        Engine.Run(3.5f);
        Assert.InRange(tip.alpha, 0.5f, 0.9f);
        Engine.Run(1.2f);
        Assert.False(tip.gameObject.activeSelf);
        Pick(4);
        // A fourth over-limit pick shows the tip again at full alpha and plays a second sound.
        Assert.Equal((true, 1f, 2), (tip.gameObject.activeSelf, tip.alpha, Engine.Sounds.Count));
        Engine.Run(4.6f);
        Assert.False(tip.gameObject.activeSelf);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void RecoverAllParksEveryPooledObjectAndDestroyAllInactiveDropsThem()
    {
        World.Battle<CtrlGameManager>("MOBA", MapName.WormHole, HeroName.LengZi, HeroName.PangGe);
        var drop = PoolManager.PoolsArray["_Items"].BirthGameObject("SuckBlood", Vector3.zero, Quaternion.identity);
        var fx = PoolManager.PoolsArray["_Particles"].BirthGameObject("CriStrike", Vector3.zero, Quaternion.identity);
        // RecoverAll deactivates both objects; DestroyAllInactive destroys them once a step has
        // passed, so they compare equal to null, and the pool can still birth a fresh SuckBlood.
        PoolManager.RecoverAll();
        Assert.False(drop.activeSelf || fx.activeSelf);
        PoolManager.DestroyAllInactive();
        Engine.Step();
        Assert.True(drop == null && fx == null);
        Assert.NotNull(PoolManager.PoolsArray["_Items"].BirthGameObject("SuckBlood", Vector3.zero, Quaternion.identity));
    }
}
