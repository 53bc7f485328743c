/*
 * A designer asset, made from the X/Hero menu, holding a hero's template. Each Vector2 holds a min
 * (x) and max (y) that HeroData rolls a value between, once per new hero. The base HP, MP, speed,
 * card rarity and identity fields are copied as they are.
 */
using UnityEngine;
using static ToolExtender;

[CreateAssetMenu(menuName = "X/Hero")]
public class HeroProperties : ScriptableObject
{
    public HeroName HeroID;
    public WorldName WorldID;
    public string HeroName;
    #region 基本属性
    [Header("基本属性")]
    [EnumName("力量")]
    public Vector2 Strength;
    [EnumName("敏捷")]
    public Vector2 Agility;
    [EnumName("智力")]
    public Vector2 Intelligence;

    [EnumName("力量成长")]
    public Vector2 StrengthGain;
    [EnumName("敏捷成长")]
    public Vector2 AgilityGain;
    [EnumName("智力成长")]
    public Vector2 IntelligenceGain;

    [EnumName("基础血量")]
    public float BaseHP;
    [EnumName("基础蓝条")]
    public float BaseMP;
    [EnumName("基础速度")]
    public float BaseSpeed;
    public Rarity CardRarity;

    #endregion
}
