// The start: does the host's part of a Unity player. Registers the scenes, loads StartScene, then
// reads typed commands (from the file given, else stdin), one a line. See README.md.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CI.QuickSave;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Program drives a Unity player from the console: it builds StartScene, then reads one command per
/// line and runs each against the live objects. A command finds its target with Find and Get. It
/// then calls the handler or sets the value, and usually steps one or more frames through Engine.
/// show prints the state of what is on screen and clears the list of sounds played, so each show
/// reports only the sounds since the previous one. The sceneLoaded counter in loads lets Step add
/// an extra frame when a command loaded a scene.
/// </summary>
static class Program
{
    static void Main(string[] args)
    {
        // UTF-8 output lets non-ASCII names and texts print as they are.
        Console.OutputEncoding = System.Text.Encoding.UTF8;
        var files = new List<string>();
        // Options take the next argument as their value: "--save DIR" sets the save folder and
        // "--seed N" seeds UnityEngine.Random. Every other argument is taken as a command file.
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--save") Engine.SaveFolder = args[++i];
            else if (args[i] == "--seed") UnityEngine.Random.InitState(int.Parse(args[++i]));
            else files.Add(args[i]);
        }
        // Scenes must be registered before the first load, since Engine.LoadScene only builds
        // names it holds in its table.
        Scenes.Register();
        // Counts every scene load from the very first, so Step can tell when a frame brought in a
        // new scene.
        UnityEngine.SceneManagement.SceneManager.sceneLoaded += (s, m) => loads++;
        Engine.LoadScene("StartScene");
        // One frame lets StartScene's behaviours run Start before the first command is read.
        Engine.Step();
        // Commands come from the first file named, else from standard input.
        var input = files.Count > 0 ? new StreamReader(files[0]) : Console.In;
        for (string line; (line = input.ReadLine()) != null;)
        {
            line = line.Trim();
            // Blank lines and lines starting with # are skipped without being echoed.
            if (line == "" || line.StartsWith("#")) continue;
            // Each command is echoed with "> " so its output follows it; "quit" is echoed too,
            // then ends the loop.
            Console.WriteLine("> " + line);
            if (line == "quit") break;
            // Empty entries are dropped and the line is trimmed and not blank, so a[0] always
            // exists. Any exception a command throws prints as "! message", and reading goes on.
            try { Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries)); }
            catch (Exception e) { Console.WriteLine("! " + e.Message); }
        }
    }

    static void Run(string[] a)
    {
        // arg(i) gives the i-th word, or throws ArgumentException carrying the usage text when the
        // word is missing.
        string arg(int i) => a.Length > i ? a[i] : throw new ArgumentException("usage: " + Usage);
        switch (a[0])
        {
            case "load":
                // The name must be a registered scene; the message lists the registered ones.
                if (!Engine.HasScene(arg(1))) throw new ArgumentException("no scene " + a[1] + "; scenes: StartScene SelectDungeon DUNGEON XILUOBATTLE MOBA Forge CardLibrary Snail");
                UnityEngine.SceneManagement.SceneManager.LoadScene(a[1]);
                // Two frames, following the rule in Step: a scene loaded during one frame needs
                // the next frame to run its Start.
                Engine.Step(2);
                break;
            // Seconds become whole frames of 0.02 s, rounded: "wait 1" runs 50 frames, while "wait
            // 0.005" runs none.
            case "wait": Engine.Run(float.Parse(arg(1))); break;
            // The handler is the first IPointerClickHandler on OBJECT or one of its parents, and
            // it gets an empty event. Step then runs a second frame if the click loaded a scene.
            case "click": Get<IPointerClickHandler>(arg(1)).OnPointerClick(new PointerEventData()); Step(); break;
            case "press": Get<IPointerDownHandler>(arg(1)).OnPointerDown(new PointerEventData()); Step(); break;
            // Any word but "on" turns the toggle off.
            case "toggle": Get<Toggle>(arg(1)).isOn = arg(2) == "on"; Engine.Step(); break;
            case "slide": Get<Slider>(arg(1)).value = float.Parse(arg(2)); Engine.Step(); break;
            // The value is clamped to -1..1 and kept; no frame runs until a later command steps.
            case "joy": Engine.JoystickX = Mathf.Clamp(float.Parse(arg(1)), -1, 1); break;
            // Fire1 counts as pressed for this one frame only, because Engine clears pressed
            // buttons at the end of every frame.
            case "fire": Engine.Press("Fire1"); Engine.Step(); break;
            case "drag":
                var from = Get<IBeginDragHandler>(arg(1));
                // The drop target TO is passed as the raycast's object, and begin, drag and end
                // all run at once. If the component that begins the drag is not also a drag and
                // end handler, the cast throws and prints as an error.
                var data = new PointerEventData { pointerCurrentRaycast = new RaycastResult { gameObject = Find(arg(2)) } };
                from.OnBeginDrag(data);
                ((IDragHandler)from).OnDrag(data);
                ((IEndDragHandler)from).OnEndDrag(data);
                Engine.Step();
                break;
            case "focus": Engine.Focus(arg(1) == "on"); Engine.Step(); break;
            // Sets how a later permission request is answered: "allow" grants, any other word
            // denies. No frame runs.
            case "permission": UnityEngine.Android.Permission.AnswerAllow = arg(1) == "allow"; break;
            case "chat":
                // The ChatItem copy goes under the ChatList object built by StartScene. The words
                // after NAME become the text, rejoined with single spaces.
                var item = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("UIPrefabs/ChatItem"), Find("ChatList").transform);
                item.GetComponent<View.ChatItem>().InitMessage(arg(1), string.Join(" ", a.Skip(2)));
                Engine.Step();
                break;
            // N goes straight onto the current player's coins, negative N included; no frame runs.
            case "coin": GlobalFunc.Instance.CurPlayer.Coin += int.Parse(arg(1)); break;
            case "show": Show(); break;
            default: throw new ArgumentException("unknown command; " + Usage);
        }
    }

    /// <summary>
    /// Raised by the sceneLoaded handler added in Main.
    /// </summary>
    static int loads;
    /// <summary>One frame; a scene loaded in it also runs its first frame (its Start), as only then is it on screen.</summary>
    static void Step() { int n = loads; Engine.Step(); if (loads != n) Engine.Step(); }

    const string Usage = "commands: load SCENE | wait SECONDS | click OBJECT | press OBJECT | toggle OBJECT on|off | slide OBJECT VALUE"
        + " | joy X | fire | drag FROM TO | focus on|off | permission allow|deny | chat NAME TEXT | coin N | show | quit";

    /// <summary>OBJECT is a name ("Name#2" for the second of that name), or a text shown on it.</summary>
    static GameObject Find(string spec)
    {
        var parts = spec.Split('#');
        // Example: "Door#2" gives k = 1 and picks the second object named Door. "Door#" makes
        // int.Parse throw.
        int k = parts.Length > 1 ? int.Parse(parts[1]) - 1 : 0;
        // OrderBy is stable, so active objects come first and each group keeps hierarchy order.
        var all = Engine.AllObjects().OrderBy(g => g.activeInHierarchy ? 0 : 1).ToList();
        var hits = all.Where(g => g.name == parts[0]).ToList();
        if (hits.Count == 0)
            hits = all.Where(g => g.GetComponent<TMP_Text>()?.text == parts[0] || g.GetComponent<Text>()?.text == parts[0]).ToList();
        return k < hits.Count ? hits[k] : throw new ArgumentException("no object " + spec);
    }
    /// <summary>
    /// Looks on the object and then its parents, and throws naming the type when nothing is found.
    /// </summary>
    static T Get<T>(string spec) => Find(spec).GetComponentInParent<T>() ?? throw new ArgumentException(spec + " has no " + typeof(T).Name);

    static void Show()
    {
        // Time.time is scaled game time, added up frame by frame in Engine.
        Console.WriteLine($"scene {Engine.CurrentScene}  time {Time.time:0.00}s  timeScale {Time.timeScale}");
        // Only objects active in the hierarchy are reported from here on.
        var live = Engine.AllObjects().Where(g => g.activeInHierarchy).ToList();
        foreach (var u in live.Select(g => g.GetComponent<CtrlUnit>()).Where(u => u != null))
        {
            // Only the flags that are true are printed, in this order.
            var states = new[] { ("dead", u.IsDead), ("attacking", u.IsAttacking), ("special", u.IsSpecial), ("stun", u.IsStun), ("xiluo", u.IsXiLuo),
                ("loutou", u.IsLouTou), ("jumping", u.IsJumping), ("enhanced", u.SEnhanced), ("invisible", u.Invisble) }.Where(s => s.Item2).Select(s => s.Item1);
            var buffs = string.Join(",", u._CurBuffs.Select(b => b.CurBuff));
            var p = u.transform.position;
            // Facing is left when the unit's right vector points toward negative x, for example
            // after a 180° turn about y.
            Console.WriteLine($"  unit {u.name} [{u.tag}] HP {u.HP:0}/{u.MaxHP:0} Money {u.Money} Special {u.Special:0}/{u.MaxSpecial:0} Fury {u.FuryLevel}"
                + $" at ({p.x:0.0},{p.y:0.0}) facing {(u.transform.right.x < 0 ? "left" : "right")} {string.Join(" ", states)}{(buffs == "" ? "" : " buffs " + buffs)}");
        }
        if (Camera.main) Console.WriteLine($"  camera at ({Camera.main.transform.position.x:0.0},{Camera.main.transform.position.y:0.0}) size {Camera.main.orthographicSize:0.00}"
            + string.Concat(live.Select(g => g.GetComponent<ControlParallax>()).Where(c => c != null).Select(c => $", {c.name} at ({c.transform.position.x:0.0},{c.transform.position.y:0.0})")));
        // Items are active non-unit objects that sit directly under a pool, grouped by name: three
        // Coin objects print as "Coin x3".
        var items = live.Where(g => g.transform.parent != null && g.transform.parent.GetComponent<Pools>() != null && g.GetComponent<CtrlUnit>() == null)
            .GroupBy(g => g.name).Select(g => g.Key + (g.Count() > 1 ? " x" + g.Count() : ""));
        if (items.Any()) Console.WriteLine("  items: " + string.Join(", ", items));
        // childCount counts the active instances and the parked, inactive ones alike.
        var pools = live.Select(g => g.GetComponent<Pools>()).Where(p => p != null).Select(p => $"{p.name} {p.transform.childCount}");
        if (pools.Any()) Console.WriteLine("  objects held by the pools: " + string.Join(", ", pools));
        foreach (var g in live)
        {
            var text = g.GetComponent<TMP_Text>()?.text ?? g.GetComponent<Text>()?.text;
            // The alpha note looks only at a CanvasGroup on the text's own object.
            var fade = g.GetComponent<CanvasGroup>() is CanvasGroup cg && cg.alpha < 1 ? $" (alpha {cg.alpha:0.00})" : "";
            if (!string.IsNullOrEmpty(text)) Console.WriteLine($"  text {g.name}: {text}{fade}");
        }
        foreach (var cv in live.Select(g => g.GetComponent<CardView>()).Where(c => c != null)) Console.WriteLine($"  card {cv.NameText.text} {cv.CurStatus}");
        if (GlobalFunc.Instance.Player is HeroData hd) Console.WriteLine($"  team {GlobalFunc.Instance.CurMapName} {(GlobalFunc.Instance.IsDayTime ? "day" : "night")}: player {hd.HeroID}, allies {string.Join(" ", GlobalFunc.Instance.Allies.Select(h => h.HeroID))}, enemies {string.Join(" ", GlobalFunc.Instance.Enemies.Select(h => $"{h.HeroID} Lv{h.Level}"))}");
        // Every Button is assumed to carry an Image, which the scenes' Btn helper adds. The fill
        // is shown only when it is below 1.
        var buttons = live.Select(g => g.GetComponent<Button>()).Where(b => b != null)
            .Select(b => b.name + (b.interactable ? "" : " (off)") + (b.GetComponent<Image>().fillAmount < 1 ? $" fill {b.GetComponent<Image>().fillAmount:0.00}" : ""));
        // This line prints even when no button is active.
        Console.WriteLine("  buttons: " + string.Join(", ", buttons));
        // Printed only when the manager is a CtrlXiLuoBattleManager. It lists the first ENV
        // object, the shooters' x positions, the HUD marker's x, and each enemy's XLIntense from
        // its Tree.
        if (CtrlGameManager.Instance as CtrlXiLuoBattleManager) Console.WriteLine($"  {live.FirstOrDefault(g => g.name.StartsWith("ENV"))?.name}, shooters at {string.Join(" ", live.Where(g => g.GetComponent<ControlShooter>()).Select(g => g.transform.position.x.ToString("0.0")))}, marker x {UI0Page.Instance.Rou.localPosition.x:0}, XLIntense "
            + string.Join(" ", live.Select(g => g.GetComponent<ControlEnemy>()).Where(e => e?.Tree != null).Select(e => $"{e.name}[{e.tag}] {e.Tree.GetVariable("XLIntense")?.GetValue()}")));
        // _CurTiles is private to ControlMap and is read by reflection, so a renamed field makes
        // this line throw.
        if (Engine.CurrentScene == "DUNGEON" && CtrlGameManager.Instance is CtrlDGManager dg && ControlMap.Instance) Console.WriteLine($"  dungeon: NPC at {dg.CurNPC.transform.position.XY()}, tiles x {string.Join(" ", ((List<ControlTile>)typeof(ControlMap).GetField("_CurTiles", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(ControlMap.Instance)).Select(t => t.transform.position.x))}"
            + $", walls x {string.Join(" ", dg.Walls.Select(w => w.transform.position.x))}, battle {dg.IsBattle}, equips got {dg.EquipsGot.Count}, background {dg.BGs[0].color}");
        if (GameManager.Instance) Console.WriteLine($"  snail y {GameManager.Instance.螺蛳.transform.localPosition.y:0.00}");
        if (Engine.Sounds.Count > 0) Console.WriteLine("  sounds: " + string.Join(", ", Engine.Sounds.Select(s => s.Replace("Sounds/", ""))));
        // Clearing here makes each show list only the sounds played since the previous one.
        Engine.Sounds.Clear();
        if (CI.QuickSave.Core.Storage.FileAccess.Exists("Player", false))
        {
            // Reads the "Player" save under key "Info", so this prints what is stored, not the
            // objects in memory.
            var s = QuickSaveReader.Create("Player").Read<PlayerData>("Info");
            Console.WriteLine($"  save v{s.DataVer}: coins {s.Coin}, record {s.InfinityRecord}, maps {string.Join(" ", s.Maps)}");
            Console.WriteLine("    heroes " + string.Join(", ", s.Heros.Select(h => $"{h.HeroID} Lv{h.Level} exp {h.EXP:0}" + (h.Equips.Count > 0 ? "+" + string.Join("+", h.Equips.Select(e => e.EID)) : ""))));
            Console.WriteLine("    equips " + string.Join(", ", s.Equips.Select(e => $"{e.EID} {e.Rarity} {e.Power}")));
        }
    }
}
