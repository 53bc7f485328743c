/*
 * Asset-menu ScriptableObject singleton listing every hero, the first dungeon's settings and all
 * equips.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "X/SODataBase")]
public class SODataBase : SingleScriptableObject<SODataBase>
{
    public List<HeroProperties> AllHeroList;
	public DungeonSettings Dungeon1;
	public List<EquipSettings> AllEquips;

}
