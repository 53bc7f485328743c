/*
 * Succeeds only while the unit cached by EMConditional reports IsXiLuo.
 */
using UnityEngine;

using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
public class EMIsXiLuo : EMConditional
{
    public override TaskStatus OnUpdate()
    {
        if (_CurUnit.IsXiLuo)
            return TaskStatus.Success;
        return TaskStatus.Failure;
    }

   

}
