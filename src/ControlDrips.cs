/*
 * While a unit stays in this trigger, drains its HP at the shooter's BaseDamage per second and
 * adds that to DamageGot.
 */
using UnityEngine;
using DG.Tweening;

public class ControlDrips : MonoBehaviour
{
    public ControlDummie _CurDummies;

    private void OnTriggerStay2D(Collider2D collision)
    {
        CtrlUnit ce = collision.GetComponent<CtrlUnit>();
        // Units tagged like the shooter are skipped.
        if (ce && !_CurDummies.Shooter.CompareTag(collision.gameObject.tag))
        {
            // 持续伤害
            float dam = _CurDummies.Shooter.BaseDamage * Time.deltaTime;
            ce.HP -= dam;
            _CurDummies.DamageGot += dam;
        }
    }
}
