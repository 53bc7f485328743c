using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The engine stand-in with the start's scenes; each Start begins a fresh save folder.</summary>
static class World
{
    static World()
    {
        Engine.Quiet = true;
        Scenes.Register();
    }

    /// <summary>A first start: empty world and save folder, then StartScene as the start runs it.</summary>
    public static void Start()
    {
        Engine.Reset();
        Engine.SaveFolder = Path.Combine(Path.GetTempPath(), "GameTests", Path.GetRandomFileName());
        Load("StartScene");
    }

    /// <summary>Loads a scene and runs its first frame (its Start).</summary>
    public static void Load(string scene)
    {
        Engine.LoadScene(scene);
        Engine.Step();
    }

    /// <summary>A battle scene with the given sides, as the dungeon-select screen hands them over.</summary>
    public static T Battle<T>(string scene, ToolExtender.MapName map, ToolExtender.HeroName player, params ToolExtender.HeroName[] enemies) where T : CtrlGameManager
    {
        Start();
        var g = GlobalFunc.Instance;
        g.CurMapName = map;
        g.Player = g.GetRandomHero(player);
        g.Allies = new System.Collections.Generic.List<HeroData>();
        g.Enemies = new System.Collections.Generic.List<HeroData>();
        foreach (var e in enemies) g.Enemies.Add(g.GetRandomHero(e));
        Load(scene);
        return (T)CtrlGameManager.Instance;
    }

    public static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();
}
