/*
 * Starts the jump coroutine at task start, then succeeds while the unit is jumping and fails
 * otherwise.
 */
using UnityEngine;

using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime.Tactical;

public class EMJump : EnemyAction
{
    public override void OnStart()
    {
        // LengZi may start a new jump mid-air.
        if (!CurUnit.IsJumping || CurUnit._curHeroType==CtrlUnit.HeroType.LengZi)
        {
            StartCoroutine(CurUnit.JumpAction());
        }
    }

    public override TaskStatus OnUpdate()
    {
        if (CurUnit.IsJumping)
        {
            
            return TaskStatus.Success;
        } 
        return TaskStatus.Failure;
    }
}
