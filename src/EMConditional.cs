/*
 * Base conditional that caches the unit's CtrlUnit at task start for subclasses.
 */
using UnityEngine;

using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime.Tactical;

public class EMConditional : Conditional
{
    protected CtrlUnit _CurUnit;
    public override void OnStart()
    {
        _CurUnit = GetComponent<CtrlUnit>();
    }



}
