// The host's part of a Unity start: the scenes, each built from the objects, fields and button
// listeners that the game's code reads, mostly by instantiating the game's prefabs.
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Engine.LoadScene runs each builder inside Engine.Build. The Awake and OnEnable of everything
    /// made there wait until the builder returns, so fields set after AddComponent are already in
    /// place when they run.
    /// </summary>
    public static void Register()
    {
        Engine.RegisterScene("StartScene", StartScene);
        Engine.RegisterScene("SelectDungeon", SelectDungeonScene);
        Engine.RegisterScene("DUNGEON", Dungeon);
        Engine.RegisterScene("XILUOBATTLE", XiLuoBattle);
        Engine.RegisterScene("MOBA", Moba);
        Engine.RegisterScene("Forge", Forge);
        Engine.RegisterScene("CardLibrary", Library);
        Engine.RegisterScene("Snail", Snail);
    }

    // ---- helpers ----
    static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0)
    {
        // The object is parented with worldPositionStays false, then x and y become its local
        // position; z is always 0.
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }
    static T Add<T>(string name, Transform parent = null, float x = 0, float y = 0) where T : Component => Obj(name, parent, x, y).AddComponent<T>();
    static Button Btn(string name, Transform parent, UnityAction onClick = null)
    {
        // Every button gets an Image, which Program's show reads for fill; the click listener is
        // optional.
        var b = Add<Button>(name, parent);
        b.gameObject.AddComponent<Image>();
        if (onClick != null) b.onClick.AddListener(onClick);
        return b;
    }
    static TextMeshProUGUI Label(string name, Transform parent, string text = "")
    {
        var t = Add<TextMeshProUGUI>(name, parent);
        t.text = text;
        return t;
    }
    static GameObject Load(string prefab, Transform parent = null)
    {
        // The copy starts as a root and is reparented with its local values kept.
        var go = Object.Instantiate(Resources.Load<GameObject>(prefab));
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }
    /// <summary>
    /// Fills a field by name, private ones included. A misspelled name makes GetField return null,
    /// and the call then throws.
    /// </summary>
    static void Set(object o, string field, object value)
        => o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(o, value);
    static Transform Canvas() => Add<Canvas>("Canvas").transform;
    static GameObject Camera()
    {
        var cam = Obj("Main Camera");
        // Camera.main finds this camera by the MainCamera tag. It sits at z = -10 with an
        // orthographic half-height of 6.
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 1, -10);
        cam.AddComponent<Camera>().orthographicSize = 6;
        return cam;
    }
    /// <summary>What every battle scene holds: camera, pools, gift spawner, the hero's controls and HUD.</summary>
    static T Battle<T>(Transform ui) where T : CtrlGameManager
    {
        // Only battle cameras get ControlCamera.
        Camera().AddComponent<ControlCamera>();
        var layer = Add<ControlParallax>("Parallax", null, 0, 4);
        layer.parallax_value = 0.5f;
        Add<SpriteRenderer>("Layer", layer.transform).size = new Vector2(2, 10);
        // PoolManager is made before the pools, so in the held-back activation its Awake precedes
        // theirs, and each Pools adds itself to it in Awake.
        Obj("PoolManager").AddComponent<PoolManager>();
        foreach (var p in new[] { "_Items", "_Buffs", "_Particles", "_Merchs", "_Buildings" }) Load("Prefabs/Pools/" + p);
        Add<ControlSpawn>("Spawner", null, 0, 6);
        var gm = Add<T>("GameManager");
        // The player's spawn point is at x = -6 and the enemies' at x = 6, both at y = 1.
        gm.PlayerTrans = Obj("PlayerTrans", null, -6, 1).transform;
        gm.EnemyTrans = Obj("EnemyTrans", null, 6, 1).transform;
        gm.XMBTrans = Obj("XMBTrans").transform;
        gm.MJoystick = Add<FixedJoystick>("Joystick", ui);
        // Attack, Special and Jump call the manager's hero methods directly.
        Btn("Attack", ui, gm.HeroAttack);
        gm.SpecialButton = Btn("Special", ui, gm.HeroSkill);
        Btn("Jump", ui, gm.HeroJump);
        // The end menu starts inactive. Resume has no listener here, while Restart and Home go to
        // the manager, Home with SelectDungeon.
        var end = Add<UI2Page>("EndMenu", ui);
        end._CG = end.gameObject.AddComponent<CanvasGroup>();
        end._ResumeBtn = Btn("Resume", end.transform);
        Btn("Restart", end.transform, gm.RestartGame);
        Btn("Home", end.transform, () => gm.BackToPage("SelectDungeon"));
        gm.EndUI = end;
        end.gameObject.SetActive(false);
        var hud = Add<UI0Page>("HUD", ui);
        // XiLuoBar and its Rou marker start hidden; show prints Rou's x in XiLuo battles.
        var bar = Obj("XiLuoBar", hud.transform);
        hud.Rou = Obj("Rou", bar.transform).transform;
        bar.SetActive(false);
        hud.BackButton = Btn("Pause", hud.transform);
        // PCSpecialBtn is the Special button's own Image, so both name the same fill.
        hud.PCSpecialBtn = gm.SpecialButton.GetComponent<Image>();
        return gm;
    }
    /// <summary>Floor and the two walls of an arena (the ENV building may add its own).</summary>
    static void Arena(CtrlGameManager gm)
    {
        // The floor is 40 wide and 1 high, centred at y = -0.5, so its top is at y = 0. The walls
        // at x = -12 and 12 are 20 high, centred at y = 5.
        Add<BoxCollider2D>("Floor", null, 0, -0.5f).size = new Vector2(40, 1);
        foreach (var x in new[] { -12f, 12f })
        {
            var w = Add<BoxCollider2D>(x < 0 ? "LeftWall" : "RightWall", null, x, 5);
            w.size = new Vector2(1, 20);
            gm.Walls.Add(w.gameObject);
        }
    }

    // ---- scenes ----
    static void StartScene()
    {
        // A GlobalFunc object is made only when none with that tag exists, so an existing one is
        // not doubled.
        if (GameObject.FindGameObjectWithTag("GlobalFunc") == null) Obj("GlobalFunc").tag = "GlobalFunc";
        Obj("Start").AddComponent<GameStart>();
        var perm = Obj("Permission");
        perm.AddComponent<PermissionManager>();
        perm.AddComponent<PermissionCallback>();
        var ui = Canvas();
        // Each iteration's s is a variable of its own, so each button loads the scene it is named
        // after.
        foreach (var s in new[] { "SelectDungeon", "Forge", "CardLibrary", "Snail" }) Btn(s, ui, () => SceneManager.LoadScene(s));
        // ChatList is the parent that the chat command looks up by name.
        Obj("ChatList", ui);
    }

    static void SelectDungeonScene()
    {
        var ui = Canvas();
        var sd = Obj("SelectDungeon").AddComponent<SelectDungeon>();
        var quests = Obj("QuestView", ui).transform;
        foreach (var q in new[] { "WormHole", "InfinityHole", "XiLuoTour" })
        {
            var slot = Btn(q, quests).gameObject.AddComponent<QuestSlot>();
            slot.RecordText = Label("Record", slot.transform);
            sd.QuestSlots.Add(slot);
        }
        // The second slot, InfinityHole, starts non-interactable.
        sd.QuestSlots[1].GetComponent<Button>().interactable = false;
        var cards = Obj("CardView", ui);
        // SelectDungeon's private fields are filled by name through Set.
        Set(sd, "_QuestView", quests.gameObject);
        Set(sd, "_CardView", cards);
        Set(sd, "_CardContent", Obj("CardContent", cards.transform).transform);
        // The card view, the Next button and the tip all start hidden.
        cards.SetActive(false);
        var next = Btn("Next", ui, sd.OnContinue).gameObject;
        next.SetActive(false);
        Set(sd, "_NextBtn", next);
        Btn("Back", ui, sd.OnBack);
        Set(sd, "_DayToggle", Add<Toggle>("Day", ui));
        var tip = Label("Tip", ui);
        tip.gameObject.AddComponent<AutoFade>();
        tip.gameObject.SetActive(false);
        Set(sd, "TipGo", tip.gameObject);
    }

    static void Dungeon()
    {
        var ui = Canvas();
        var gm = Battle<CtrlDGManager>(ui);
        // HomeBirth is the same Transform as PlayerTrans, so the move to x = -5 applies to both.
        gm.HomeBirth = gm.PlayerTrans;
        gm.PlayerTrans.position = new Vector3(-5, 1, 0);
        var result = Add<ResultPop>("Result", gm.EndUI.transform);
        result.TierText = Label("Tier", result.transform);
        result.ExpText = Label("Exp", result.transform);
        result.CoinText = Label("Coin", result.transform);
        gm._ResultPage = result;
        gm.BGs.Add(Add<SpriteRenderer>("Background"));
        gm.FXs.Add(Add<ParticleSystem>("FX"));
        Obj("Map").AddComponent<ControlMap>();
        // The portal is a trigger collider at x = -9, y = 1.
        var portal = Add<BoxCollider2D>("Portal", null, -9, 1);
        portal.isTrigger = true;
        portal.gameObject.AddComponent<ControlDungeonPortal>();
    }

    static void XiLuoBattle()
    {
        var ui = Canvas();
        var gm = Battle<CtrlXiLuoBattleManager>(ui);
        Arena(gm);
        // The counters start at "0" and the timer at "01:30".
        Set(gm, "_HeroCText", Label("HeroCount", ui, "0"));
        Set(gm, "_EnemyCText", Label("EnemyCount", ui, "0"));
        Set(gm, "TimeText", Label("Timer", ui, "01:30"));
        // The same Intents transform goes to the end menu and to the manager's _IntentContent.
        var intents = Obj("Intents", gm.EndUI.transform).transform;
        gm.EndUI._IntContent = intents;
        Set(gm, "_IntentContent", intents);
        var res = Obj("ResultPanel", ui);
        Set(gm, "_WinnerText", Label("Winner", res.transform));
        // The result panel starts hidden.
        res.SetActive(false);
        Set(gm, "_ResContent", res.transform);
        Set(gm, "XLBirthPoint", Obj("XLBirthPoint", null, 0, 1).transform);
    }

    static void Moba()
    {
        var ui = Canvas();
        var gm = Battle<CtrlGameManager>(ui);
        // Only MOBA turns IsXMBOn on. Its Buy button starts hidden, with the price label as a
        // child.
        gm.IsXMBOn = true;
        Arena(gm);
        var shop = Add<UI3Page>("Shop", ui);
        shop.CoinText = Label("Coins", shop.transform);
        shop.BuyButton = Btn("Buy", shop.transform).gameObject.AddComponent<OnButtonPressed>();
        shop.PriceText = Label("Price", shop.BuyButton.transform);
        shop.BuyButton.gameObject.SetActive(false);
    }

    static void Forge()
    {
        // The forge camera has no ControlCamera.
        Camera();
        var ui = Canvas();
        var page = Add<ForgePage>("Forge", ui);
        page.Inventory = Add<EquipInventory>("Inventory", ui);
        page.Inventory.ForgeCanvas = ui.GetComponent<Canvas>();
        // Two CardSlot copies, renamed so commands can address them as HeroCard and OriCard.
        page._CurCV = Load("UIPrefabs/CardSlot", ui).GetComponent<CardView>();
        page._CurCV.name = "HeroCard";
        page.OriCV = Load("UIPrefabs/CardSlot", ui).GetComponent<CardView>();
        page.OriCV.name = "OriCard";
        page.PopupText = Label("Popup", ui);
        page.PopupText.gameObject.SetActive(false);
        Add<Image>("Process", ui);
    }

    static void Library()
    {
        var ui = Canvas();
        Add<CardLibrary>("Library", ui).CoinText = Label("Coins", ui);
    }

    static void Snail()
    {
        var ui = Canvas();
        var gm = Add<GameManager>("GameManager");
        gm.PangGeAni = Add<Animator>("PangGe");
        // The sprite object LuoSi starts at y = -1.72, the value show reports as "snail y".
        gm.螺蛳 = Add<SpriteRenderer>("LuoSi", null, 0, -1.72f).gameObject;
        gm.SuckButton = Btn("Suck", ui);
        // The listener reads GameManager.Instance when clicked, not gm.
        Btn("Win", ui, () => GameManager.Instance.Win());
    }
}
