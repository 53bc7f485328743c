/*
 * Walks the unit along the direction that IsCloseToAnyWall returns for GapRange. Each tick it
 * estimates distance covered as Speed times frame time.
 */
using UnityEngine;

using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime.Tactical;

public class EMAdjustPos : EnemyAction
{

    public float GapRange;
    public float TargetDistance;
    float _DirReverse;
    private float _CurDistance;
    public override void OnStart()
    {
        _CurDistance = 0;
        _DirReverse = CurUnit.IsCloseToAnyWall(GapRange);
    }

    public override TaskStatus OnUpdate()
    {
        // A zero direction means no move. The task then fails, as it also does once TargetDistance
        // is covered.
        if (_DirReverse == 0)
            return TaskStatus.Failure;
        CurUnit.Walking(_DirReverse, 0);
        if (_CurDistance >=TargetDistance)
            return TaskStatus.Failure;
        _CurDistance += Time.deltaTime * CurUnit.Speed;
        return TaskStatus.Running;
    }
}
