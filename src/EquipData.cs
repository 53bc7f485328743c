/*
 * A plain mutable record of one equipment item: its kind, rarity, power and level. Equipment drops
 * create these, and HeroData keeps a list of them.
 */
using UnityEngine;

public class EquipData
{
    private ToolExtender.EquipName _EID;
    private ToolExtender.Rarity _Rarity;
    private float _Power;
    private int _Level;
    /// <summary>
    /// Leaves every field at its default: the first enum values and zero.
    /// </summary>
    public EquipData()
    {

    }
    public EquipData(ToolExtender.EquipName eID, ToolExtender.Rarity rarity, float power, int level)
    {
        EID = eID;
        Rarity = rarity;
        Power = power;
        Level = level;
    }

    public ToolExtender.EquipName EID { get => _EID; set => _EID = value; }
    public ToolExtender.Rarity Rarity { get => _Rarity; set => _Rarity = value; }
    public float Power { get => _Power; set => _Power = value; }
    public int Level { get => _Level; set => _Level = value; }
}
