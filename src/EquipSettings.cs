/*
 * A designer asset, made from the X/Equips menu, that pairs an equipment kind with its display
 * name, icon and description.
 */
using System;
using UnityEngine;

[CreateAssetMenu(menuName = "X/Equips")]
public class EquipSettings : ScriptableObject
{
    public ToolExtender.EquipName EID;
    public String Name;
    public Sprite Icon;
    public string Desc;
}
