/*
 * Starts the shooter's ThrowInit coroutine at task start, but only when a ControlShooter component
 * is present.
 */
using UnityEngine;

using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
public class XLThrow : Action
{
    private ControlShooter _CurShooter;
    public override void OnStart()
    {
        base.OnStart();
        _CurShooter = GetComponent<ControlShooter>();
        if (_CurShooter)
        {
            StartCoroutine(_CurShooter.ThrowInit());
        }
    }


}
