using System.Collections.Generic;
using System.Linq;
using BehaviorDesigner.Runtime;
using TMPro;
using UnityEngine;
using Xunit;
using static ControlBuff;
using static ItemFunc;
using static ToolExtender;

public class CombatTests
{
    static CtrlGameManager gm;

    /// <summary>A MOBA match with the enemies' trees stopped, so only the test moves them.</summary>
    static CtrlUnit Arena(int seed, HeroName player, params HeroName[] enemies)
    {
        Random.InitState(seed);
        gm = World.Battle<CtrlGameManager>("MOBA", MapName.WormHole, player, enemies);
        gm.Enemies.ForEach(e => { e.GetComponent<BehaviorTree>().enabled = false; e.GetComponent<Rigidbody2D>().velocity = Vector2.zero; });
        gm.StopAllCoroutines();
        return gm.Heros[0];
    }

    static IEnumerable<T> Live<T>() => Engine.AllObjects().Where(g => g.activeInHierarchy).Select(g => g.GetComponent<T>()).Where(c => c != null);

    [Fact]
    public void AHitUnderSuperHotCritsAndADeathLeavingBothSidesStandingGoesOn()
    {
        var hero = Arena(3, HeroName.LengZi, HeroName.PangGe, HeroName.LiuZi);
        CtrlUnit near = gm.Enemies[0], far = gm.Enemies[1];
        near.transform.position = hero.transform.position + Vector3.right;
        hero.AddBuff(BuffType.SuperHot, 5, -1);
        float hp = near.HP, farHP = far.HP;
        hero.AttackAction();
        Assert.Equal(hp - hero.BaseDamage * 5, near.HP, 3);
        var text = Live<TextMeshPro>().Single(t => t.text == ((int)(hero.BaseDamage * 5)).ToString());
        Assert.Equal(Color.red, text.color);
        Assert.Equal(farHP, far.HP);

        near.GetDamage(near.MaxHP);
        Engine.Run(3.1f);
        Assert.True(near.IsDead);
        Assert.False(gm.IsEndGame);
        Assert.Single(Live<ControlDropEquip>());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void EachBuffGoesOnAndOffOnceAndASecondOfAKindOnlyRefreshesIt()
    {
        var hero = Arena(6, HeroName.LengZi, HeroName.PangGe);
        float speed = hero.Speed, str = hero.CurHeroData.Strength;
        foreach (BuffType bt in System.Enum.GetValues(typeof(BuffType)))
            hero.AddBuff(bt, 1, 10);
        hero.AddBuff(BuffType.XiXue, 2, 40);
        Assert.Equal(11, hero._CurBuffs.Count);
        Assert.Equal((true, true, true, true, true), (hero.IsLouTou, hero.Invisble, hero.IsStun, hero.SEnhanced, hero.IsXiLuo));
        Assert.Equal((new Vector2(0.5f, 5), speed + 1, str + 50, 60f), (hero.CriProb, hero.Speed, hero.CurHeroData.Strength, hero.XiXuePercent));

        Engine.Run(1.1f);
        // Still in XiLuo when it ran out: a fresh stun follows.
        Assert.Equal(new[] { BuffType.XiXue, BuffType.Stun }, hero._CurBuffs.Select(b => b.CurBuff));
        Assert.Equal((false, false, false, false, true), (hero.IsLouTou, hero.Invisble, hero.SEnhanced, hero.IsXiLuo, hero.IsStun));
        Assert.Equal((Vector2.zero, speed, 60f), (hero.CriProb, hero.Speed, hero.XiXuePercent));
        Assert.Equal(str, hero.CurHeroData.Strength, 3);
        // The stun's roll popped a gift out of the unit, tossed and then pickable.
        Assert.Contains(Live<ControlGift>(), g => g.OwnerUnit == hero && g.IsPickable);
        Engine.Run(1f);
        Assert.Equal((0, false, 0f), (hero._CurBuffs.Count, hero.IsStun, hero.XiXuePercent));
        Assert.Empty(Engine.Errors);
    }

    static string Buffs(CtrlUnit u) => string.Join(" ", u._CurBuffs.Select(b => b.CurBuff + " " + b.Timer));

    [Fact]
    public void EachSnackDoesItsOwnThingWithRotShooterAndEquipBonuses()
    {
        var hero = Arena(2, HeroName.LengZi, HeroName.PangGe, HeroName.TieDan);
        CtrlUnit pangGe = gm.Enemies[0], tieDan = gm.Enemies[1];
        // Side snacks reach the eater's side only; PangGe's snack stuns him (this roll).
        tieDan.HP = 1;
        ItemEffect(SnackType.SuperHuoTui, pangGe);
        ItemEffect(SnackType.SuperJianLiBao, pangGe);
        Assert.Equal((0.1f, 100f, 0f, 1 + tieDan.MaxHP / 4), (tieDan._CDTimer, tieDan.Special, hero.Special, tieDan.HP));
        Assert.Equal("Stun 1", Buffs(pangGe));
        ItemEffect(SnackType.SuperZhi, tieDan);
        Assert.Empty(pangGe._CurBuffs);

        foreach (var (e, p) in new[] { (EquipName.JinShi, 100f), (EquipName.LiuMian, 5f), (EquipName.SheZhang, 30f), (EquipName.ShunShou, 20f), (EquipName.NaiZou, 9f) })
            hero.CurHeroData.Equips.Add(new EquipData(e, Rarity.Rare, p, 1));
        hero.ProcessEquips();
        Assert.Equal((100f, 5f, 30f, 20f), (hero.JinShiProb, hero.LiuMianTime, hero.SheZhangProb, hero.ShunShouProb));
        // JinShi 100: every snack the hero eats stuns the enemies within 3.
        pangGe.transform.position = hero.transform.position + Vector3.right * 2;
        hero.HP = hero.MaxHP / 2;
        ItemEffect(SnackType.JianLiBao, hero);
        Assert.Equal(hero.MaxHP * 0.7f, hero.HP, 3);
        Assert.Equal((true, false), (pangGe.IsStun, tieDan.IsStun));
        ItemEffect(SnackType.HuoTui, hero);
        Assert.Equal(hero.MaxSpecial / 2, hero.Special, 3);
        hero.StartCoroutine(hero.SpecialAction());
        foreach (var st in new[] { SnackType.BaWangSi, SnackType.SuperBaWangSi, SnackType.SuperXuRi, SnackType.XuRi, SnackType.Bread, SnackType.SanXianYiMian, SnackType.LuoSi })
            ItemEffect(st, hero);
        Assert.Equal("Hot 3 SuperHot 5 XiXue 3 XunJie " + hero.Special / 10 + " BaoFu 5 SEnhanced 15 XiLuo 3", Buffs(hero));
        Assert.Equal(100, hero.XiXuePercent);

        // Rotten gifts: LengZi in special shrugs off the rot; an SEnhanced TieDan gets LouTou and
        // heals by 1 + agility / 100, and the SBing that owned the gift gets 20 Special and a coin.
        pangGe._curHeroType = CtrlUnit.HeroType.SBing;
        pangGe.Special = 0;
        tieDan.AddBuff(BuffType.SEnhanced, 9, -1);
        tieDan.HP = 1;
        foreach (var eater in new[] { hero, tieDan })
        {
            var gift = ControlSpawn.Instance.RandomGift(true, false, 2).GetComponent<ControlGift>();
            gift.OwnerUnit = pangGe;
            gift.transform.position = eater.transform.position;
            gift.IsPickable = true;
            Engine.Step(2);
        }
        Assert.Equal((false, true, 40f, 2), (hero.IsLouTou, tieDan.IsLouTou, pangGe.Special, pangGe.Money));
        Assert.Equal(1 + tieDan.MaxHP * 0.2f * (1 + tieDan.CurHeroData.GetCurAgi() / 100), tieDan.HP, 3);
        ItemEffect(SnackType.Zhi, tieDan);
        float str = tieDan.CurHeroData.Strength;
        ItemEffect(SnackType.SuperBread, tieDan);
        Assert.Equal((false, str + 10), (tieDan.IsLouTou, tieDan.CurHeroData.Strength));
        // SuperLuoSi puts every living unit of both sides in XiLuo.
        ItemEffect(SnackType.SuperLuoSi, tieDan);
        Assert.All(gm.Heros.Concat(gm.Enemies), u => Assert.True(u.IsXiLuo));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void CardsChargeSpecialOrGoGrayRedSplitsThriceAndTheSlipperComesBackForFury()
    {
        var liuZi = Arena(1, HeroName.LiuZi, HeroName.PangGe);
        var pangGe = gm.Enemies[0];
        pangGe.transform.position = liuZi.transform.position + Vector3.right * 3;
        float b = liuZi.BaseDamage, hp = pangGe.HP, own = liuZi.HP = liuZi.MaxHP / 2;
        void Hit(ControlPointCard.PointCardType t, float special)
        {
            liuZi.Special = special;
            var pc = PoolManager.PoolsArray["_Items"].BirthGameObject("PointCard", pangGe.transform.position, Quaternion.identity).GetComponent<ControlPointCard>();
            pc.Shooter = liuZi;
            pc.CurCardType = t;
            pc.IsSplit = t == ControlPointCard.PointCardType.Red;
            Engine.Step(6);
        }
        // Blue is free and gives back 2 x damage as Special; any other colour costs 10 or turns Gray,
        // which hurts the shooter instead.
        Hit(ControlPointCard.PointCardType.Blue, 0);
        Assert.Equal((hp - b, 2 * b), (pangGe.HP, liuZi.Special));
        Hit(ControlPointCard.PointCardType.Green, 9);
        Assert.Equal((hp - b, own - b), (pangGe.HP, liuZi.HP));
        // Green's SuckBlood flies back and heals the damage; Red hits for 3 x and splits three times.
        Hit(ControlPointCard.PointCardType.Green, 10);
        Hit(ControlPointCard.PointCardType.Red, 10);
        Assert.Equal(new[] { 0f, 1, 2, 3 }, Live<ControlPointCard>().Select(c => c.SplitTimes).OrderBy(t => t));
        Engine.Run(1);
        Assert.Equal((own, 0f), (liuZi.HP, liuZi.Special));
        Assert.Equal(hp - 14 * b, pangGe.HP, 3);
        // White hits for 1 and takes agility / 10 money, which flies to the shooter.
        liuZi.CurHeroData.Agility = 100;
        int m = (int)(liuZi.CurHeroData.GetCurAgi() * 0.1f);
        Hit(ControlPointCard.PointCardType.White, 10);
        Engine.Run(1);
        Assert.Equal((m, -m), (liuZi.Money, pangGe.Money));
        Assert.Equal(hp - 14 * b - 1, pangGe.HP, 3);

        // PangGe's slipper bounces off LiuZi and comes back for a fury level, which adds 10% damage.
        pangGe.AddBuff(BuffType.SEnhanced, 9, -1);
        pangGe.CurHeroData.Strength = 240;
        float lhp = liuZi.HP, pb = pangGe.BaseDamage;
        pangGe.HP = 1;
        pangGe.AttackAction();
        Engine.Run(0.3f);
        Assert.Equal(lhp - pb, liuZi.HP, 3);
        Assert.True(liuZi.IsStun);
        // SEnhanced: a SuckBlood of strength / 2 flies back to PangGe with the slipper.
        Engine.Run(1.2f);
        Assert.Equal((1, 1 + pangGe.CurHeroData.GetCurStr() / 2), (pangGe.FuryLevel, pangGe.HP));
        pangGe.AttackAction();
        Engine.Run(1.5f);
        Assert.Equal(lhp - pb * 2.1f, liuZi.HP, 3);
        Assert.Equal(2, pangGe.FuryLevel);

        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void LiuZisSpecialSummonsTheDummyOfHisLastCardsAndCaiDaoNiuServesNoodles()
    {
        var liuZi = Arena(1, HeroName.LiuZi, HeroName.LengZi, HeroName.CaiDaoNiu);
        CtrlUnit lengZi = gm.Enemies[0], caiDaoNiu = gm.Enemies[1];
        ControlDummie Summon(ControlPointCard.PointCardType t)
        {
            for (int i = 0; i < 3; i++) liuZi.AddPointCard(t);
            liuZi._CDTimer = 0;
            liuZi.HP = 1;
            gm.HeroSkill();
            return Live<ControlDummie>().Single();
        }
        var green = Summon(ControlPointCard.PointCardType.Green);
        Assert.Contains(green, gm.Heros);
        green.GetDamage(30);
        Engine.Run(6);
        // Green: the damage it took flies back as a SuckBlood; then it leaves the side.
        Assert.Equal((ControlDummie.DummieType.Green, 31f, 1), (green.CurDummType, liuZi.HP, gm.Heros.Count));
        lengZi.transform.position = liuZi.transform.position + Vector3.right;
        float hp = lengZi.HP;
        var red = Summon(ControlPointCard.PointCardType.Red);
        Engine.Run(6);
        // Red: its drips hurt the enemy beside it by BaseDamage a second (5 s), healed back at the end.
        Assert.Equal(ControlDummie.DummieType.Red, red.CurDummType);
        Assert.Equal(5 * liuZi.BaseDamage, hp - lengZi.HP, 0);
        Assert.Equal(1 + hp - lengZi.HP, liuZi.HP, 2);
        var blue = Summon(ControlPointCard.PointCardType.Blue);
        liuZi.transform.position += Vector3.left * 3;
        blue.GetDamage(20);
        Engine.Run(6);
        // Blue: LiuZi is brought to it and healed by what it took.
        Assert.Equal((ControlDummie.DummieType.Blue, 21f, blue.transform.position), (blue.CurDummType, liuZi.HP, liuZi.transform.position));

        // Skill1: noodles come out at 2 s, the cook is free again at 3 s, the noodles go after 9 s.
        ((ControlEnemy)caiDaoNiu).Skill1();
        Engine.Run(2.1f);
        Assert.Equal((true, 1), (caiDaoNiu.IsAttacking, Live<ControlNoodles>().Count()));
        Engine.Run(1f);
        Assert.False(caiDaoNiu.IsAttacking);
        Engine.Run(9f);
        Assert.Empty(Live<ControlNoodles>());
        Assert.Empty(Engine.Errors);
    }
}
