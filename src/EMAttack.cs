/*
 * Behavior-tree action that starts the unit's attack on entry unless one is already underway.
 */
using UnityEngine;
using DG_System;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

public class EMAttack : EnemyAction
{
    public override void OnStart()
    {

        if (!CurUnit.IsAttacking)
        {
            CurUnit.AttackAction();
        }
    }
}
