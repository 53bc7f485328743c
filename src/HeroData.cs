/*
 * Runtime stats for one hero. Level is never stored on its own: it is derived from EXP each time
 * EXP is set, using Level = min(MaxLevel, floor(sqrt(EXP/10)) + 1). Current attributes grow
 * linearly with level from rolled base values. The level helpers all use the same curve, so level
 * L begins at 10(L-1)² EXP.
 */
using System.Collections.Generic;
using UnityEngine;
using static ToolExtender;

public class HeroData
{
    private HeroName _HeroID;
    private WorldName _WorldID;
    private string _HeroName;
    private int _Level;
    private float _EXP;
    private float _Strength;
    private float _Agility;
    private float _Intelligence;
    private float _StrengthGain;
    private float _AgilityGain;
    private float _IntelligenceGain;
    private float _BaseHP;
    private float _BaseMP;
    private float _BaseSpeed;
    private List<EquipData> _Equips;
    private int _CardLevel;
    private Rarity _CardRarity;
    private int _XLIntense;
    public HeroName HeroID { get => _HeroID; set { _HeroID = value; } }
    public string HeroName { get => _HeroName; set => _HeroName = value; }
    public int Level { get => _Level; set => _Level = value; }

    public float Strength { get => _Strength; set => _Strength = value; }
    public float Agility { get => _Agility; set => _Agility = value; }
    public float Intelligence { get => _Intelligence; set => _Intelligence = value; }
    public float StrengthGain { get => _StrengthGain; set => _StrengthGain = value; }
    public float AgilityGain { get => _AgilityGain; set => _AgilityGain = value; }
    public float IntelligenceGain { get => _IntelligenceGain; set => _IntelligenceGain = value; }
    public float BaseHP { get => _BaseHP; set => _BaseHP = value; }
    public float BaseMP { get => _BaseMP; set => _BaseMP = value; }
    public float BaseSpeed { get => _BaseSpeed; set => _BaseSpeed = value; }
    public List<EquipData> Equips { get => _Equips; set => _Equips = value; }
    public int CardLevel { get => _CardLevel; set => _CardLevel = value; }
    public float EXP
    {
        get => _EXP;
        set
        {
            _EXP = value;
            // E.g. EXP 0 gives level 1, EXP 250 gives 6 and EXP 359 still gives 6. Past MaxLevel
            // the EXP keeps growing while the level stays capped.
            Level = Mathf.Min(ToolExtender.MaxLevel, (int)Mathf.Floor(Mathf.Sqrt(_EXP / 10)) + 1);
        }
    }
    public WorldName WorldID { get => _WorldID; set => _WorldID = value; }
    public Rarity CardRarity { get => _CardRarity; set => _CardRarity = value; }
    public int XLIntense { get => _XLIntense; set => _XLIntense = value; }

    public HeroData()
    {

    }
    /// <summary>
    /// Each stat is rolled between the asset's x and y values and passed through GetNumDecimal with
    /// 2. The hero starts at EXP 0 with an empty equipment list.
    /// </summary>
    public HeroData(HeroProperties hproty)
    {
        HeroID = hproty.HeroID;
        HeroName = hproty.HeroName;
        WorldID = hproty.WorldID;
        Level = 1;
        EXP = 0;
        Strength = ToolExtender.GetNumDecimal(Random.Range(hproty.Strength.x, hproty.Strength.y), 2);
        Agility = ToolExtender.GetNumDecimal(Random.Range(hproty.Agility.x, hproty.Agility.y), 2);
        Intelligence = ToolExtender.GetNumDecimal(Random.Range(hproty.Intelligence.x, hproty.Intelligence.y), 2);
        StrengthGain = ToolExtender.GetNumDecimal(Random.Range(hproty.StrengthGain.x, hproty.StrengthGain.y), 2);
        AgilityGain = ToolExtender.GetNumDecimal(Random.Range(hproty.AgilityGain.x, hproty.AgilityGain.y), 2);
        IntelligenceGain = ToolExtender.GetNumDecimal(Random.Range(hproty.IntelligenceGain.x, hproty.IntelligenceGain.y), 2);
        BaseHP = hproty.BaseHP;
        BaseMP = hproty.BaseMP;
        BaseSpeed = hproty.BaseSpeed;
        Equips = new List<EquipData>();
        CardLevel = 0;
        CardRarity = hproty.CardRarity;
    }
    public HeroData(HeroName heroID, WorldName worldID, string heroName, int level, float exp,
        float strength, float agility, float intelligence,
         float strengthGain, float agilityGain, float intelligenceGain,
        float baseHP, float baseMP, float baseSpeed, List<EquipData> equips, int cardLevel, Rarity cRarity)
    {
        HeroID = heroID;
        WorldID = worldID;
        HeroName = heroName;
        Level = level;
        // EXP is assigned after Level, so the level argument is replaced by the level EXP implies.
        // The equipment list is stored as passed, not copied.
        EXP = exp;
        Strength = strength;
        Agility = agility;
        Intelligence = intelligence;
        StrengthGain = strengthGain;
        AgilityGain = agilityGain;
        IntelligenceGain = intelligenceGain;
        BaseHP = baseHP;
        BaseMP = baseMP;
        BaseSpeed = baseSpeed;
        Equips = equips;
        CardLevel = cardLevel;
        CardRarity = cRarity;
    }
    public void SetLevel(int lv)
    {
        // The inverse of the curve: level 6 sets EXP to 250, which reads back as level 6.
        EXP = Mathf.Pow(lv - 1, 2) * 10; 
    }
    public float GetCurLevelExp()
    {
        // The EXP span of the current level, e.g. 360 minus 250 gives 110 for level 6.
        return 10 * Mathf.Pow(Level, 2) - 10 * Mathf.Pow(Level - 1, 2);
    }
    public float GetCurExp()
    {
        // Progress into the current level, e.g. EXP 300 at level 6 gives 50; at the cap it can
        // exceed GetCurLevelExp.
        return EXP - 10 * Mathf.Pow(Level - 1, 2);
    }
    /// <summary>
    /// E.g. Strength 10 with gain 1.5 at level 5 gives 16.
    /// </summary>
    public float GetCurStr() { return Strength + (Level - 1) * StrengthGain; }
    public float GetCurAgi() { return Agility + (Level - 1) * AgilityGain; }
    public float GetCurInt() { return Intelligence + (Level - 1) * IntelligenceGain; }

    public int GetCardCost()
    {
        // Cost rises 500 per rarity step from 3000: rarity index 2 costs 4000.
        return (int)CardRarity * 500 + 3000;
    }
}
