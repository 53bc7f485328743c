/*
 * Starts a jump if the unit is grounded, then stays Running until a parent or interrupt ends it.
 */
using UnityEngine;

using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime.Tactical;

public class EMRandomAdjust : EnemyAction
{
    public override void OnStart()
    {
        if (!CurUnit.IsJumping)
        {
            StartCoroutine(CurUnit.JumpAction());
        }
    }

    public override TaskStatus OnUpdate()
    {
        return TaskStatus.Running;
    }
}
