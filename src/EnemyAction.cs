/*
 * Base class for behavior-tree actions that caches the unit's CtrlUnit, Rigidbody2D, Animator and
 * BehaviorTree on awake and offers a nearest-opponent search. Derived tasks use these fields in
 * OnStart and OnUpdate, so they depend on OnAwake having run first.
 */
using System;
using UnityEngine;
using DG_System;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;


public class EnemyAction : BehaviorDesigner.Runtime.Tasks.Action
{

    protected Rigidbody2D body;
    protected Animator animator;
    protected CtrlUnit CurUnit;
    protected BehaviorTree tree;
    private float _distance;
    public override void OnAwake()
    {

        CurUnit = GetComponent<CtrlUnit>();
        body = GetComponent<Rigidbody2D>();
        animator = GetComponent<Animator>();
        tree = GetComponent<BehaviorTree>();

    }
    
    /// <summary>
    /// Writes to ctarget the closest living opponent: units tagged Enemy search visible, living
    /// heroes, all others search living enemies; if none qualify the target is set to null.
    /// </summary>
    public void ChooseNearUnit(SharedGameObject ctarget)
    {
       
        // Large starting value, so the first qualifying candidate is taken unless it lies 999999
        // or more away.
        _distance = 999999;

        float temp;
        GameObject result=null;
        if (CurUnit.CompareTag("Enemy"))
        {
            for (int i = 0; i < CtrlGameManager.Instance.Heros.Count; i++)
            {
                if (!CtrlGameManager.Instance.Heros[i].IsDead&& !CtrlGameManager.Instance.Heros[i].Invisble)
                {
                    temp = Vector2.Distance(transform.position, CtrlGameManager.Instance.Heros[i].transform.position);
                    // Strict less-than keeps the earlier list entry when two distances tie.
                    if (temp < _distance)
                    {
                        _distance = temp;
                        result = CtrlGameManager.Instance.Heros[i].gameObject;

                    }
                }

            }

           
        }
        else
        {
            for (int i = 0; i < CtrlGameManager.Instance.Enemies.Count; i++)
            {
                if (!CtrlGameManager.Instance.Enemies[i].IsDead)
                {
                    temp = Vector2.Distance(transform.position, CtrlGameManager.Instance.Enemies[i].transform.position);
                    if (temp < _distance)
                    {
                        _distance = temp;
                        result = CtrlGameManager.Instance.Enemies[i].gameObject;

                    }
                }

            }

           
        }
        ctarget.SetValue(result);
    }
   
}
