/*
 * Triggers the unit's XiLuoAction once at task start.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

public class EMXiLuo : EnemyAction
{
    public override void OnStart()
    {
        CurUnit.XiLuoAction();
    }



}
