/*
 * Gathers game-wide enums, tags, colours and small helpers. The spawning helpers fetch pools from
 * PoolManager.PoolsArray by name ("_Particles", "_Items") and then set text, colour, damage or
 * owner on the spawned object, so those pools must be registered first. Other helpers map enum
 * values to colours or recovery values, sort card colours into a skill combination, build enemy
 * hero data from the SODataBase singleton, clone objects, and round or format numbers.
 */
using DG.Tweening;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public static class ToolExtender
{
    public enum Rarity
    {
        Basic,
        Normal,
        Rare,
        Epic,
        Lengend
    }
    public enum MapName
    {
        Grocery,
        Factory,
        WormHole,
        InfinityHole,
        XiLuoTour,
        TutorialStage,
        Stage1Stage
    }
    public enum LayerIndex
    {
        Units = 3
    }
    public enum EquipName
    {
        CaiDao,
        SheZhang,
        JinShi,
        YinZhen,
        LiuMian,
        ShunShou,
        NaiZou
    }
    public enum WorldName
    {
        Origin = 0,
        Second = 2,
        Third = 3,
        Seventh = 7,
        OldTime = 101
    }
    public enum HeroName
    {
        CaiDaoNiu = 0,
        LengZi = 1,
        PangGe = 2,
        LongGe = 3,
        LongGe2 = 4,
        LongGe7 = 5,
        LongGe101 = 6,
        LengZi2 = 7,
        LengZi3 = 8,
        LiuZi = 9,
        TieDan = 10,
        PangGe101 = 11,
        CaiDaoNiu7 = 12,
        None= 13
    }
    public enum ChooseStatus
    {
        Player,
        Ally,
        Enemy,
        Off
    }
    /// <summary>
    /// StunWarcry compares against the literal "Enemy" rather than EnemyTag, so changing this field
    /// does not change that check.
    /// </summary>
    public static string PlayerTag = "Player";
    public static string EnemyTag = "Enemy";
    public static string code= "WHYUNEEDTHIS";
    public static string AvatarLayer= "Avatar";
    public static int Version= 2;
    public static int MaxLevel= 99;
    /// <summary>
    /// Assigning a Color32 to a Color scales each channel to value/255; for example, 30 becomes
    /// about 0.118.
    /// </summary>
    public static Color Blue= new Color32(30, 144, 255, 255);
    public static Color Red= new Color32(178, 34, 34, 255);
    public static Color Green = new Color32(50, 205, 50, 255);
    public static Color TransBlue = new Color32(0, 150, 255, 150);
    public static Color TransRed = new Color32(178, 34, 34, 150);
    public static Color TransBlack = new Color32(0, 0, 0, 150);
    /// <summary>
    /// Green equals NormalColor and Blue equals RareColor in RGB, so these rarity and card colours
    /// look the same.
    /// </summary>
    public static Color32 BasicColor = new Color32(211, 211, 211, 255);
    public static Color32 NormalColor = new Color32(50, 205, 50, 255);
    public static Color32 RareColor = new Color32(30, 144, 255, 255);
    public static Color32 EpicColor = new Color32(138, 43, 226, 255);
    public static Color32 LegendColor = new Color32(221, 135, 0, 255);
    /// <summary>
    /// These match Red, Blue and LegendColor in RGB, but with alpha 150 of 255 (about 59% opaque).
    /// </summary>
    public static List<Color32> DGColors = new List<Color32>
    {
        new Color32(178, 34, 34, 150),
        new Color32(30, 144, 255, 150),
        new Color32(221, 135, 0, 150)
    };
    /// <summary>
    /// Every ChooseStatus member has an entry, so indexing with any defined value finds a colour.
    /// </summary>
    public static Dictionary<ChooseStatus, Color> StatusColorDic = new Dictionary<ChooseStatus, Color>
    {
        {ChooseStatus.Player,new Color32(177, 205, 235, 255) },
        {ChooseStatus.Ally,Color.green },
        {ChooseStatus.Enemy,Color.red },
        {ChooseStatus.Off,Color.black }
    };

    #region Vector
    /// <summary>
    /// 三维转二维
    /// </summary>
    /// <param name="v"></param>
    /// <returns></returns>
    public static Vector2 XY(this Vector3 v)
    {
        return new Vector2(v.x, v.y);
    }
    public static float GetNumDecimal(float f, int p)
    {
        // Scales by 10^p, rounds and scales back: 3.14159 with p = 2 gives 314.159, then 314, then
        // 3.14. Mathf.Round sends halves to the even integer, so 0.125 gives 12.5, then 12, then
        // 0.12.
        return Mathf.Round(f * Mathf.Pow(10, p)) / Mathf.Pow(10, p);
    }
    /// <summary>
    /// 获取色板颜色
    /// </summary>
    /// <param name="pct"></param>
    /// <returns></returns>
    public static Color GetCardColor(ControlPointCard.PointCardType pct)
    {
        // Gray and any other value fall through to white.
        switch (pct)
        {
            case ControlPointCard.PointCardType.Blue:
                return Blue;
            case ControlPointCard.PointCardType.Green:
                return Green;
            case ControlPointCard.PointCardType.Red:
                return Red;
            case ControlPointCard.PointCardType.Gray:
            default:
                return Color.white;
        }
    }

    #endregion

    #region common asset create
    /// <summary>
    /// 生成暴击文本
    /// </summary>
    /// <param name="tar"></param>
    /// <param name="text"></param>
    public static void AddFloatText(CtrlUnit tar, string text)
    {
        // Uses the "CriStrike" object from "_Particles", always coloured red. It must carry a
        // TextMeshPro and an Animator with an "Up" trigger, or the lines below fail on a missing
        // component.
        GameObject floatText = PoolManager.PoolsArray["_Particles"].BirthGameObject("CriStrike",
            tar.transform.position,
            Quaternion.identity);

        floatText.GetComponent<TextMeshPro>().color = Color.red;
        floatText.GetComponent<TextMeshPro>().text = text;
        floatText.GetComponent<Animator>().SetTrigger("Up");
    }

    /// <summary>
    /// 生成带颜色文本
    /// </summary>
    /// <param name="tar"></param>
    /// <param name="text"></param>
    /// <param name="c"></param>
    public static void AddFloatText(this CtrlUnit tar, string text, Color c, Vector3 offset)
    {
        // Extension overload of the method above, with a caller-chosen colour and a position
        // offset.
        GameObject floatText = PoolManager.PoolsArray["_Particles"].BirthGameObject("CriStrike",
            tar.transform.position,
            Quaternion.identity);
        floatText.GetComponent<TextMeshPro>().transform.position += offset;
        floatText.GetComponent<TextMeshPro>().color = c;
        floatText.GetComponent<TextMeshPro>().text = text;
        floatText.GetComponent<Animator>().SetTrigger("Up");
    }


    public static void EarnMoney(CtrlUnit tar, CtrlUnit shooter, float dam)
    {
        // Damage and owner are set only when the drop has a ControlDrop and shooter is non-null;
        // otherwise the drop keeps whatever values it already holds. SuckBlood below follows the
        // same steps with its own prefab.
        GameObject drop = PoolManager.PoolsArray["_Items"].BirthGameObject("EarnMoney",
            tar.transform.position,
            Quaternion.identity);
        if (drop.GetComponent<ControlDrop>())
        {
            if (shooter)
            {
                drop.GetComponent<ControlDrop>().TargetDamage = dam;
                drop.GetComponent<ControlDrop>().Owner = shooter;
            }
        }
    }


    public static void SuckBlood(CtrlUnit tar, CtrlUnit shooter, float dam)
    {
        GameObject drop = PoolManager.PoolsArray["_Items"].BirthGameObject("SuckBlood",
            tar.transform.position,
            Quaternion.identity);
        if (drop.GetComponent<ControlDrop>())
        {
            if (shooter)
            {
                drop.GetComponent<ControlDrop>().TargetDamage = dam;
                drop.GetComponent<ControlDrop>().Owner = shooter;
            }
        }
    }
    #endregion
    #region get card list type
    /// <summary>
    /// Each card type's integer value indexes three counters, which the checks below read as 0 =
    /// blue, 1 = green and 2 = red.
    /// </summary>
    public static LiuZiSkillType CalMostPointCard(List<ControlPointCard.PointCardType> cards)
    {
        var _PointColorCounts = new List<int>
        {
            0,
            0,
            0
        };
        for (var _j = 0; _j < cards.Count; _j++)
        {
            _PointColorCounts[(int)cards[_j]]++;
        }
        // Triples are checked before a pair plus one other card. For example, Blue, Green, Blue
        // gives counts [2,1,0] and returns BBG.
        if (_PointColorCounts[0] == 3) return LiuZiSkillType.BBB; //Blue Blue Blue
        if (_PointColorCounts[1] == 3) return LiuZiSkillType.GGG; //Green Green Green
        if (_PointColorCounts[2] == 3) return LiuZiSkillType.RRR; //Red Red Red
        if (_PointColorCounts[0] == 2 && _PointColorCounts[1] == 1) return LiuZiSkillType.BBG;
        if (_PointColorCounts[0] == 2 && _PointColorCounts[2] == 1) return LiuZiSkillType.BBR;

        if (_PointColorCounts[1] == 2 && _PointColorCounts[0] == 1) return LiuZiSkillType.GGB;
        if (_PointColorCounts[1] == 2 && _PointColorCounts[2] == 1) return LiuZiSkillType.GGR;

        if (_PointColorCounts[2] == 2 && _PointColorCounts[0] == 1) return LiuZiSkillType.RRB;
        if (_PointColorCounts[2] == 2 && _PointColorCounts[1] == 1) return LiuZiSkillType.RRG;

        // Any unmatched count, such as [1,1,1], an empty list [0,0,0] or four blues [4,0,0],
        // returns BGR.
        return LiuZiSkillType.BGR;
    }

    public enum LiuZiSkillType
    {
        BGR, BBB, GGG, RRR, BBG, BBR, GGB, GGR, RRB, RRG,
    }

    #endregion
    #region add color extender
    public static Color32 RarityToColor(this Rarity rar)
    {
        switch (rar)
        {
            case Rarity.Basic: return BasicColor;
            case Rarity.Normal: return NormalColor;
            case Rarity.Rare: return RareColor;
            case Rarity.Epic: return EpicColor;
            case Rarity.Lengend: return LegendColor;
            default:
                return BasicColor;
        }
    }
    #endregion
    #region pop random gift
    /// <summary>
    /// The gift starts unpickable and moves relative to pos by x in -6..6 and y in 4..6 over 0.6 to
    /// 0.9 s. Pickup is enabled only when that tween completes.
    /// </summary>
    public static void PopOutRandomGift(this CtrlUnit owner,Vector3 pos)
    {
        var go = BirthRandomGift(owner,pos,true);
        go.transform.DOMove(new Vector3(Random.Range(-6f,6f), Random.Range(4f,6f), 0), Random.Range(0.6f,0.9f)).SetRelative().OnComplete(() =>
        {
            go.GetComponent<ControlGift>().IsPickable = true;
        });
    }

    public static GameObject BirthRandomGift(CtrlUnit owner, Vector3 pos, bool noPick = false)
    {
        var _Go = ControlSpawn.Instance.RandomGift();
        _Go.GetComponent<ControlGift>().OwnerUnit = owner;
        _Go.transform.position = pos;
        _Go.GetComponent<ControlGift>().IsForStay = true;
        // When noPick is false, pickup switches on after a 0.21 s delay; PopOutRandomGift passes
        // true and enables pickup itself.
        if (!noPick)
        {
            DOVirtual.DelayedCall(0.21f, () => { _Go.GetComponent<ControlGift>().IsPickable = true; });
        }
        return _Go;
    }
    #endregion
    #region random all hero

    /// <summary>
    /// Builds count heroes at the given level. With index -1 or lower, each hero is a random
    /// AllHeroList entry; int Random.Range excludes its upper bound, so the index stays valid. With
    /// index 0 or higher, every hero copies that one entry. An empty list throws.
    /// </summary>
    public static List<HeroData> RandomEnemy(int count,int level,int index = -1)
    {
        List<HeroData> _Heros = new List<HeroData>();
        for (int i = 0; i < count; i++)
        {
            var _h = new HeroData(SingleScriptableObject<SODataBase>.Instance.AllHeroList[index > -1 ? index : Random.Range(0,SingleScriptableObject<SODataBase>.Instance.AllHeroList.Count)]);
            _h.SetLevel(level);
            _Heros.Add(_h);
        }
        return _Heros;
    }

    /// <summary>
    /// Linear search for the first equip whose EID matches; returns null when none does.
    /// </summary>
    public static EquipSettings GetEquipSetting(EquipData einfo)
    {
        for (int j = 0; j < SingleScriptableObject<SODataBase>.Instance.AllEquips.Count; j++)
        {
            if(SingleScriptableObject<SODataBase>.Instance.AllEquips[j].EID==einfo.EID)
            {
                return SingleScriptableObject<SODataBase>.Instance.AllEquips[j];
            }
        }
        return null;
    }
    #endregion

    /// <summary>
    /// Parents the "Warcry" particle to the shooter so it follows it. Units of the opposing side
    /// within 3 of the shooter, measured on x and y only, get a 1.5 s Stun.
    /// </summary>
    public static void StunWarcry(this CtrlUnit shooter)
    {
        var _particle = PoolManager.PoolsArray["_Particles"].BirthGameObject("Warcry", shooter.transform.position, Quaternion.identity);
        _particle.transform.SetParent(shooter.transform);
        if (shooter.CompareTag("Enemy"))
        {
            for (int i = 0; i < CtrlGameManager.Instance.Heros.Count; i++)
            {
                if (Vector2.Distance(CtrlGameManager.Instance.Heros[i].transform.position, shooter.transform.position) <= 3f)
                {
                    CtrlGameManager.Instance.Heros[i].AddBuff(ControlBuff.BuffType.Stun, 1.5f, Quaternion.Euler(-60f, 0, 0), Vector3.one, new Vector3(1, 9, 0));
                }
            }
        }
        else
        {
            for (int i = 0; i < CtrlGameManager.Instance.Enemies.Count; i++)
            {
                if (Vector2.Distance(CtrlGameManager.Instance.Enemies[i].transform.position, shooter.transform.position) <= 3f)
                {
                    CtrlGameManager.Instance.Enemies[i].AddBuff(ControlBuff.BuffType.Stun, 1.5f, Quaternion.Euler(-60f, 0, 0), Vector3.one, new Vector3(1, 9, 0));
                }
            }
        }
    }

    /// <summary>
    /// Get Recover by CtrlType
    /// </summary>
    /// <param name="ht"></param>
    /// <returns></returns>
    public static float GetRecInt(this CtrlUnit.HeroType ht)
    {
        // LongGe, Aniu and any unlisted type all return 0.5.
        switch (ht)
        {
            case CtrlUnit.HeroType.CaiDaoNiu:
                return 0.1f;
            case CtrlUnit.HeroType.PangGe:
                return 0f;
            case CtrlUnit.HeroType.LengZi:
                return 1f;
            case CtrlUnit.HeroType.LongGe:
                return 0.5f;
            case CtrlUnit.HeroType.Aniu:
                return 0.5f;
            case CtrlUnit.HeroType.LiuZi:
                return 0.3f;
            case CtrlUnit.HeroType.TieDan:
                return 0.2f;
            default:
                return 0.5f;
        }
    }

    /// <summary>
    /// Deep-copies by writing XML to memory and reading it back. T must meet XmlSerializer's needs,
    /// such as a public parameterless constructor, and only public fields and properties survive
    /// the copy.
    /// </summary>
    public static T Clone<T>(this T RealObject)
    {
        using (System.IO.Stream ms = new System.IO.MemoryStream())
        {
            System.Xml.Serialization.XmlSerializer xml = new System.Xml.Serialization.XmlSerializer(typeof(T));
            xml.Serialize(ms, RealObject);
            // Rewinding is needed so that Deserialize reads from the start of what was just
            // written.
            ms.Seek(0, System.IO.SeekOrigin.Begin);
            return (T)xml.Deserialize(ms);
        }
    }
    public static string FloatForTime(float time)
    {
        // Truncates to whole seconds and drops whole hours: 3725.9 gives s = 3725, m = 125 / 60 =
        // 2 and s = 125 % 60 = 5, so the result is "02:05".
        int s = (int)time;
        int m = (s % 3600) / 60;
        s = (s % 3600) % 60;
        return string.Format("{0:D2}:{1:D2}", m, s);
    }
}
