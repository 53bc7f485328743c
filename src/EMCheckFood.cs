/*
 * Behavior-tree condition that, on start, searches objects tagged Snack for a pickable ControlGift
 * of the configured snack type within Distance and stores it in the shared target; each update
 * succeeds only while that target is set.
 */
using UnityEngine;
using DG_System;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

public class EMCheckFood : Conditional
{
    public float Distance = 999999;
    public SharedGameObject _CurTarget;
    public ItemFunc.SnackType _CurFoodType;

    public override void OnStart()
    {
        CheckIsFood();
    }
    public override TaskStatus OnUpdate()
    {
        if (_CurTarget.Value)
        {
            return TaskStatus.Success;
        }
        else
        {
            return TaskStatus.Failure;
        }

    }
    public void CheckIsFood()
    {
        // Cleared first so a failed search leaves no stale target and OnUpdate reports Failure.
        _CurTarget.SetValue(null);
        GameObject[] items = GameObject.FindGameObjectsWithTag("Snack");
        for (int i = 0; i < items.Length; i++)
        {
            if (items[i].GetComponent<ControlGift>())
            {
                if (items[i].GetComponent<ControlGift>().CurSnackType == _CurFoodType && items[i].GetComponent<ControlGift>().IsPickable)
                {
                    // Takes the first qualifying item in tag-search order, not the nearest; with
                    // the default Distance nearly any item qualifies.
                    if (Vector2.Distance(transform.position, items[i].transform.position) < Distance)
                    {
                        _CurTarget.SetValue(items[i]);
                        return;
                    }
                }

            }

        }
    }




}
