/*
 * Behavior-tree action that steers the unit toward a shared target. On start it picks the nearest
 * opponent unless food or friend seeking is set. Each update it walks horizontally outside a dead
 * zone and jumps or drops toward the target's height. It stays Running while the target lies
 * inside twice that range but beyond the minimum range. It fails when the target is missing,
 * inactive, dead or invisible, or the unit is dead, stunned or IsXiLuo.
 */
using System;
using UnityEngine;
using DG_System;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

public class EMSeek : EnemyAction
{
	public SharedBool IsSpecial;
    public float MinRange;
    public float SpecialMinRange;
	public float DestRange;
	public float SpecialDestRange;
	public SharedGameObject _CurTarget;
	public bool IsSeekFood;
	public bool IsSeekFriend;
	private float _distance;

	float curRange;
    int _HIndex;
	public override void OnStart()
    {
		base.OnStart();
		// In food or friend mode the target is left as already stored in the shared variable.
		if (!IsSeekFood&&!IsSeekFriend)
		{
			ChooseNearUnit(_CurTarget);
		}
		

	}

    public override TaskStatus OnUpdate()
    {
       
		if (_CurTarget.Value)
		{
            if (CurUnit.IsDead||CurUnit.IsStun||CurUnit.IsXiLuo)
            {
                return TaskStatus.Failure;
            }
            if (!_CurTarget.Value.activeSelf)
            {
                return TaskStatus.Failure;
            }
            if (_CurTarget.Value.GetComponent<CtrlUnit>())
            {
                if (_CurTarget.Value.GetComponent<CtrlUnit>().IsDead|| _CurTarget.Value.GetComponent<CtrlUnit>().Invisble)
                {
                    return TaskStatus.Failure;
                }
            }

            curRange = IsSpecial.Value ? SpecialDestRange : DestRange;
            // Half the configured range is the horizontal dead zone, e.g. DestRange 4 gives
            // curRange 2.
            curRange /= 2;
            if (IsSeekFriend && CurUnit.CompareTag("Player"))
            {
                _HIndex = CtrlGameManager.Instance.Heros.IndexOf(CurUnit);
                if (_HIndex >= 0)
                {
                    // Heroes later in the list keep wider gaps: index 0 scales by 0.5 and index 2
                    // by 2.0, so DestRange 4 gives 1 and 4.
                    curRange *= _HIndex * 0.75f + 0.5f;
                }
            }


            if (transform.position.x > _CurTarget.Value.transform.position.x + curRange)
			{
				CurUnit.Walking(-1, 0);

			}
			else if (transform.position.x < _CurTarget.Value.transform.position.x - curRange)
			{
				CurUnit.Walking(1, 0.0f);
			}
			else
			{
				CurUnit.Walking(0, 0);
			}

			// A target at least curRange above triggers a jump; below, the unit walks with input
			// -0.3 at a gap of curRange or more and -0.6 between half and full range.
			if (_CurTarget.Value.transform.position.y - transform.position.y >= curRange)
			{

                // LengZi heroes may start a jump even while already jumping.
                if (!CurUnit.IsJumping || CurUnit._curHeroType == CtrlUnit.HeroType.LengZi)
                {
                    StartCoroutine(CurUnit.JumpAction());
                }
			}
			else if (transform.position.y - _CurTarget.Value.transform.position.y >= curRange)
			{
				CurUnit.Walking(0, -0.3f);
			}
			else if (transform.position.y - _CurTarget.Value.transform.position.y >= curRange/ 2)
			{
				CurUnit.Walking(0, -0.6f);
			}



            // Inside twice curRange but not nearer than the minimum range, a direct walk toward
            // the target overrides the dead zone and the task runs; farther away or too close it
            // returns Success.
            if (Vector2.Distance(transform.position, _CurTarget.Value.transform.position)< curRange*2)
            {
                if (Vector2.Distance(transform.position, _CurTarget.Value.transform.position) >= (IsSpecial.Value ? SpecialMinRange : MinRange))
            {



                if (transform.position.x > _CurTarget.Value.transform.position.x)
                    {
						CurUnit.Walking(-1, 0);
					
					}
					else if (transform.position.x < _CurTarget.Value.transform.position.x)
					{
						CurUnit.Walking(1, 0.0f);
					}
					return TaskStatus.Running;
				}
			}
		}
		else
		{

			return TaskStatus.Failure;
		}
		return TaskStatus.Success;
	}
   
    public override void OnEnd()
    {
		// Only horizontal velocity is zeroed, so a jump or fall carries on after the task ends.
		body.velocity = new Vector2(0,body.velocity.y);
		animator.SetBool("Walking",false);
    }



}
