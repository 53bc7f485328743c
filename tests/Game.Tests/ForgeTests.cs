/*
 * Covers the Forge, where a saved equip slot is dragged onto the hero card to be learned or onto
 * Process to be sold. Also checks the card library's coin label, GlobalFunc roster and save calls,
 * and HeroData level maths. Drag replays begin, drag and end against a raycast hit on the named
 * object and seeds the generator just before the drop, so whether a learn succeeds repeats with
 * the seed. Saved re-reads the file, so assertions see what was actually written.
 */
using System.Collections.Generic;
using System.Linq;
using CI.QuickSave;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static ToolExtender;

public class ForgeTests
{
    static PlayerData Saved() => QuickSaveReader.Create("Player").Read<PlayerData>("Info");
    /// <summary>
    /// Rebuilt from every live object on each call, so a slot removed after learning or selling
    /// shows up as a shorter list.
    /// </summary>
    static List<EquipSlot> Slots() => Engine.AllObjects().Select(g => g.GetComponent<EquipSlot>()).Where(s => s != null).ToList();
    static string Popup => ForgePage.Instance.PopupText.text;

    /// <summary>Drags the slot and drops it on the named object, as the start's `drag` does.</summary>
    static void Drag(EquipSlot slot, string target, int seed = 0)
    {
        var drag = slot.GetComponent<MouseDrag>();
        var data = new PointerEventData { pointerCurrentRaycast = new RaycastResult { gameObject = GameObject.Find(target) } };
        drag.OnBeginDrag(data);
        drag.OnDrag(data);
        Random.InitState(seed);
        drag.OnEndDrag(data);
        Engine.Step();
    }

    [Fact]
    public void TheForgeTeachesTheSavedEquipToTheHeroCardAndWritesTheSave()
    {
        World.Start();
        World.Load("Forge");
        var slot = Assert.Single(Slots());
        slot.GetComponent<Button>().OnPointerClick(new PointerEventData());
        // Clicking a slot shows its equip's description in the popup.
        Assert.Equal("耐揍:皮糙肉厚，耐揍程度11.45", Popup);

        Drag(slot, "HeroCard", 1);
        var save = Saved();
        Assert.Equal("似乎学会了", Popup);
        // 3000 - 4 * 200 - 100 leaves 2100 coins.
        Assert.Equal(3000 - 4 * 200 - 100, save.Coin);
        Assert.Empty(save.Equips);
        Assert.Equal(EquipName.NaiZou, Assert.Single(save.Heros[0].Equips).EID);
        Assert.Equal("NaiZou", ForgePage.Instance.OriCV.EquipText.text);
        Assert.Empty(Slots());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ADropFailsTheRollOrSendsTheSlotBackOrSellsTheEquip()
    {
        World.Start();
        var player = GlobalFunc.Instance.CurPlayer;
        player.Equips.Add(new EquipData(EquipName.CaiDao, Rarity.Normal, 5, 0));
        World.Load("Forge");
        var hero = ForgePage.Instance._CurCV.CurHD;
        var slots = Slots();

        // Seed 2 makes the learn fail, but it still costs 300 (3000 to 2700) and removes the
        // dragged equip from the save, leaving only NaiZou; the hero learns nothing.
        Drag(slots[1], "HeroCard", 2);
        Assert.Equal(("没有学会该技能", 2700), (Popup, Saved().Coin));
        Assert.Empty(hero.Equips);
        Assert.Equal(EquipName.NaiZou, Assert.Single(Saved().Equips).EID);

        // At one coin under the 900 asked, the learn is refused without charging, and the slot
        // stays clickable.
        player.Coin = 899;
        Drag(slots[0], "HeroCard");
        Assert.Equal(("你没有900金钱学习该技能", 899), (Popup, player.Coin));
        Assert.True(slots[0].GetComponent<Button>().interactable);

        player.Coin = 3000;
        // Six equips already fill the hero, so the drop is refused with no charge and the count
        // stays 6.
        for (int i = 0; i < 6; i++) hero.Equips.Add(new EquipData());
        Drag(slots[0], "HeroCard");
        Assert.Equal(("最多学习6个技能", 3000, 6), (Popup, player.Coin, hero.Equips.Count));
        Assert.True(slots[0].GetComponent<Button>().interactable);

        Drag(slots[0], "Process");
        var save = Saved();
        // Selling adds 4 * 10 + 100 = 140, giving 3140, and the slot disappears.
        Assert.Equal(("出售成功", 3000 + 4 * 10 + 100), (Popup, save.Coin));
        Assert.Empty(save.Equips);
        Assert.Empty(Slots());
    }

    [Fact]
    public void TheCardLibraryCoinLabelFollowsTheSavesCoins()
    {
        World.Start();
        World.Load("CardLibrary");
        Assert.Equal("3000", CardLibrary.Instance.CoinText.text);
        GlobalFunc.Instance.ModifyCoin(-250);
        Assert.Equal(("2750", 2750), (CardLibrary.Instance.CoinText.text, Saved().Coin));
    }

    [Fact]
    public void RosterCallsChangeTheRosterAndTheSaveAsTheirCodeSays()
    {
        World.Start();
        var g = GlobalFunc.Instance;
        var heros = g.CurPlayer.Heros;
        g.AddRandomCard();
        // With all six heroes already owned, the roster count stays at 6.
        Assert.Equal(6, heros.Count);

        var pang = heros[g.FindHeroByID(HeroName.PangGe)];
        g.RemoveHeroData(HeroName.PangGe);
        Assert.Equal((-1, 5), (g.FindHeroByID(HeroName.PangGe), heros.Count));
        Assert.False(g.ContainData(heros, pang));
        g.AddRandomCard();
        var back = heros[5];
        // Once PangGe is removed, the next random card brings it back at level 1 as the sixth
        // entry.
        Assert.Equal((HeroName.PangGe, 1), (back.HeroID, back.Level));
        Assert.Same(back, g.ContainData(heros, SODataBase.Instance.AllHeroList.First(h => h.HeroID == HeroName.PangGe)));
        // ContainData hands back the roster entry that matches, both for the database's PangGe and
        // for a fresh random PangGe.
        Assert.True(g.ContainData(heros, g.GetRandomHero(HeroName.PangGe)));

        g.CurPlayer.InfinityRecord = 12;
        // The result adds 50 coins (3000 to 3050) in the save; the Coin of 1 set afterwards is
        // replaced when ReadAllHeros reloads, and the record 9 does not replace the higher 12.
        g.SaveGameResult(new List<HeroData> { g.GetRandomHero(HeroName.LengZi) }, 400, 50, 9);
        g.CurPlayer.Coin = 1;
        var read = g.ReadAllHeros();
        Assert.Equal((3050, 12), (g.CurPlayer.Coin, g.CurPlayer.InfinityRecord));
        Assert.Equal(new[] { 10, 12, 10, 10, 10, 1 }, read.Select(h => h.Level));
        g.SaveGameResult(new List<HeroData>(), 0, 0, 15);
        g.CurPlayer = null;
        // With CurPlayer null, ReadAllMaps loads the player back from the save, which now holds
        // the record of 15.
        Assert.Equal(3, g.ReadAllMaps().Count);
        Assert.Equal(15, g.CurPlayer.InfinityRecord);
    }

    [Fact]
    public void HeroLevelFollowsExpUpToTheCapAndTheCardCostFollowsRarity()
    {
        // An EXP of 89.9 is level 3 and 90 is level 4; SetLevel(7) sets EXP to 360, and levels
        // above the cap clamp to MaxLevel.
        var hd = new HeroData { EXP = 89.9f };
        Assert.Equal(3, hd.Level);
        hd.EXP = 90;
        Assert.Equal(4, hd.Level);
        hd.SetLevel(7);
        Assert.Equal((360f, 7), (hd.EXP, hd.Level));
        hd.SetLevel(150);
        Assert.Equal(MaxLevel, hd.Level);
        Assert.Equal(4000, new HeroData { CardRarity = Rarity.Rare }.GetCardCost());
    }
}
