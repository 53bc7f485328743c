/*
 * Scans the game manager's XMBList in order and succeeds with the first merch an entry reports
 * affordable for the unit's Money, storing it in TargetMerch.
 */
using UnityEngine;

using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
public class EMCapBuy : EMConditional
{
    public SharedGameObject TargetMerch;

    public override TaskStatus OnUpdate()
    {
        if (CtrlGameManager.Instance && CtrlGameManager.Instance.XMBList.Count > 0)
        {
            for (int i = 0; i < CtrlGameManager.Instance.XMBList.Count; i++)
            {
                var target = CtrlGameManager.Instance.XMBList[i].AffordMerch(_CurUnit.Money);
                if (target)
                { TargetMerch.SetValue(target);
                    return TaskStatus.Success;
                }
                    
            }
        }

        // Reached when the manager is missing, the list is empty or no entry returns a merch;
        // TargetMerch is then left unchanged.
        return TaskStatus.Failure;
        
    }

   

}
