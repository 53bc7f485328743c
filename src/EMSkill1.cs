using UnityEngine;

using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime.Tactical;

/// <summary>
/// Casts the unit's Skill1 (ControlEnemy only) at task start.
/// </summary>
public class EMSkill1 : EnemyAction
{
    public override void OnStart() { (CurUnit as ControlEnemy)?.Skill1(); }
}
