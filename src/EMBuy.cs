/*
 * At task start, buys the merch in TargetMerch if the unit is a ControlEnemy with enough Money,
 * then applies the snack effect and plays its sound; the update always fails.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

public class EMBuy : EnemyAction
{
    public SharedGameObject TargetMerch;

    public override void OnStart()
    {
        var cur = CurUnit as ControlEnemy;
        var merch = TargetMerch.Value.GetComponent<ControlMerch>();
        if (cur && merch && cur.Money >= merch.Price)
        {
            if (merch.BuyThis(CurUnit))
            {
                // The multiplier is 1 unless the unit is SEnhanced TieDan. Then agility 50 gives
                // 50*0.01+0.5 = 1.0.
                ItemFunc.ItemEffect(merch.CurSnackType, CurUnit, CurUnit.SEnhanced && CurUnit._curHeroType == CtrlUnit.HeroType.TieDan ? CurUnit.CurHeroData.GetCurAgi() * 0.01f + 0.5f : 1f);
                ItemFunc.PlayItemSound(CurUnit);
            }

        }
    }

    public override TaskStatus OnUpdate()
    {
        return TaskStatus.Failure;
    }
   


}
