/*
 * Asset holding the enemy hero list and level for one tier.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "X/Tier")]
public class TierSettings : ScriptableObject
{
	public List<HeroProperties> TierEnemies;
	public int TierLevel;
}
