/*
 * Moves relative to the unit chosen by ChooseNearUnit. Each tick, CloseToAnyWall updates the
 * direction, and the unit jumps when the target is within 2 units vertically. It then walks
 * horizontally until the accumulated distance reaches TargetDistance, after which the task fails.
 */
using UnityEngine;

using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime.Tactical;

public class EMRunAway : EnemyAction
{
    public SharedBool IsSpecial;
    public float DestRange;
    public float SpecialDestRange;
    public SharedGameObject _CurTarget;
    public float TargetDistance;
    public bool IsRandom;
    [Range(0,10)]
    public int RandomTH;
    private float _CurDistance;
    int curDice;
    float dir=1;
    public override void OnStart()
    {
        dir = 1;
        if (IsRandom)
        {
            // The int overload gives 0 to 9. Without IsRandom, curDice stays at its last value, 0
            // at first.
            curDice = Random.Range(0, 10);
        }
        ChooseNearUnit(_CurTarget);
        _CurDistance = 0;
    }

    public override TaskStatus OnUpdate()
    {
        if (!_CurTarget.Value)
            return TaskStatus.Failure;
        dir = CurUnit.CloseToAnyWall(dir, IsSpecial.Value?SpecialDestRange:DestRange);

        if (Mathf.Abs(_CurTarget.Value.transform.position.y -transform.position.y)<=2)
        {
            if (!CurUnit.IsJumping || CurUnit._curHeroType == CtrlUnit.HeroType.LengZi)
            {
                StartCoroutine(CurUnit.JumpAction());
            }
        }

        if (transform.position.x > _CurTarget.Value.transform.position.x)
        {
            // The sign flips when curDice <= RandomTH. For example, dice 3 with RandomTH 5 walks
            // with dir rather than -dir.
            CurUnit.Walking(curDice <= RandomTH ? dir : -dir,0);
        }
        else if(transform.position.x < _CurTarget.Value.transform.position.x)
        {
            CurUnit.Walking(curDice <= RandomTH ? -dir : dir, 0);
        }
        else
        {
            CurUnit.Walking(curDice <= RandomTH ? -dir : dir, 0);
        }

        if (_CurDistance >= TargetDistance)
            return TaskStatus.Failure;
        _CurDistance += Time.deltaTime * CurUnit.Speed;
        return TaskStatus.Running;

    }
}
