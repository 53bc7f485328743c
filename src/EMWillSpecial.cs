/*
 * Behavior-tree condition that succeeds while the unit's Special value exceeds a threshold drawn
 * at start.
 */
using System;
using UnityEngine;
using DG_System;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

public class EMWillSpecial : Conditional
{
	private CtrlUnit curUnit;
	public float SpecialTarget = 60;
	public float Variation = 10;
	private float RealSpecialTarget;
	public override void OnStart()
    {
		// Float Random.Range is inclusive; the defaults give a threshold between 50 and 70,
		// redrawn each time the task starts.
		RealSpecialTarget = UnityEngine.Random.Range(SpecialTarget - Variation, SpecialTarget + Variation);

		curUnit = GetComponent<CtrlUnit>();
	}
	public override TaskStatus OnUpdate()
    {
		if (curUnit && curUnit.Special > RealSpecialTarget)
		{
			return TaskStatus.Success;
		}
		else
        {
			return TaskStatus.Failure;
		}
    }

	public override void OnEnd()
	{
		
	}

}
