using UnityEngine;

using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime.Tactical;

/// <summary>
/// Adds nothing to EnemyAction.
/// </summary>
public class EMSkill1 : EnemyAction
{
   
}
