/*
 * At start, picks a random hero or enemy, then moves the shooter toward it each tick. Succeeds
 * once within a random horizontal range, and fails if the target turns inactive or dead.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

public class XLSeek : Action
{
    private ControlShooter _CurShooter;
    private CtrlUnit _CurTarUnit;
    private float _TargetRange;
    public override void OnStart()
    {
        base.OnStart();
        _CurShooter = GetComponent<ControlShooter>();
        // The int overload of Random.Range yields whole values 2 to 5.
        _TargetRange = Random.Range(2, 6);
        ChooseRandomUnit();
    }

    public override TaskStatus OnUpdate()
    {
        if (!_CurTarUnit.gameObject.activeSelf || _CurTarUnit.IsDead)
            return TaskStatus.Failure;
        if (Mathf.Abs(transform.position.x - _CurTarUnit.transform.position.x) <= _TargetRange)
        {
            return TaskStatus.Success;
        }
            
        
        _CurShooter.MoveTo(_CurTarUnit);
        return TaskStatus.Running;
    }

    private void ChooseRandomUnit()
    {
        // Coin flip between the manager's Heros and Enemies lists.
        if (Random.Range(0, 1f) > 0.5f)
        {
            _CurTarUnit = CtrlGameManager.Instance.Heros[Random.Range(0, CtrlGameManager.Instance.Heros.Count)];
        }
        else
        {
            _CurTarUnit = CtrlGameManager.Instance.Enemies[Random.Range(0, CtrlGameManager.Instance.Enemies.Count)];
        }
    }
}
