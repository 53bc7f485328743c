/*
 * Behavior-tree action that starts the special coroutine when none is active and the cooldown is
 * spent, then succeeds (or, with IsSpecialMove, keeps running) while the special lasts, failing
 * otherwise.
 */
using UnityEngine;
using DG_System;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

public class EMSpecial : EnemyAction
{
	
	public bool IsSpecialMove;
    public override void OnStart()
    {
		if (!CurUnit.IsSpecial&&CurUnit._CDTimer<=0)
		{
			StartCoroutine(CurUnit.SpecialAction());
				
		}
		
		
	}
	public override TaskStatus OnUpdate()
    {
		if (CurUnit.IsSpecial)
		{
			if (!IsSpecialMove)
			{
				return TaskStatus.Success;

			}
			else
			{
                return TaskStatus.Running;
            }
			
		}
		else
		{
			return TaskStatus.Failure;
		}
    }
}
