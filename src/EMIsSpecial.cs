/*
 * Conditional comparing the unit's IsSpecial flag against the field.
 */
using UnityEngine;

using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime.Tactical;

public class EMIsSpecial : Conditional
{
    public bool IsSpecial;
    CtrlUnit curUnit;
    public override void OnStart()
    {
       curUnit = GetComponent<CtrlUnit>();
    }

    public override TaskStatus OnUpdate()
    {
        // Succeeds when the two flags differ. A missing CtrlUnit fails.
        if (curUnit && curUnit.IsSpecial == !IsSpecial)
            return TaskStatus.Success;
        return TaskStatus.Failure;
    }



}
