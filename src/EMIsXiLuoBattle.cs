/*
 * Succeeds only on the XiLuoTour map. It reads no unit state, although it inherits EMConditional.
 */
using UnityEngine;

using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime.Tactical;

public class EMIsXiLuoBattle : EMConditional
{

    public override TaskStatus OnUpdate()
    {
        if (GlobalFunc.Instance.CurMapName == ToolExtender.MapName.XiLuoTour)
            return TaskStatus.Success;
        return TaskStatus.Failure;
    }



}
