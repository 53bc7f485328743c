/*
 * A designer asset, made from the X/Dungeon menu, that lists a dungeon's tier settings.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "X/Dungeon")]
public class DungeonSettings : ScriptableObject
{
    public List<TierSettings> DungeonTiers;
}
