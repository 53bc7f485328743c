/*
 * Copies targetObject into returnedObject when it lies inside a distance band and a view cone, and
 * clears it otherwise; success follows returnedObject.
 */
using UnityEngine;

using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

public class EMCapSee : Conditional
{
    public SharedGameObject targetObject;
    public SharedGameObject returnedObject;
    public SharedBool IsSpecial;
    public float AngleRange=90;
    public float MaxRange;
    public float MinRange;
    public float SpecialMaxRange;
    public float SpecialMinRange;
    public bool IsReverseX;

    public override TaskStatus OnUpdate()
    {
        if (targetObject.Value != null)
        {
            // The facing axis is transform.right, negated when IsReverseX is set. With AngleRange
            // 90, only the front half passes.
            float ang = Vector3.Angle(targetObject.Value.transform.position - transform.position, IsReverseX? -transform.right:transform.right);
            
            float dist = Vector3.Distance(targetObject.Value.transform.position, transform.position);
            // Both bounds are strict, and IsSpecial swaps in the special pair.
            if ((dist>(IsSpecial.Value?SpecialMinRange:MinRange))&& dist < (IsSpecial.Value ? SpecialMaxRange : MaxRange) && ang < AngleRange)
            {
                returnedObject.Value = targetObject.Value;
            }
            else
            {
                returnedObject.Value = null;
            }
        }

        // With no targetObject, an earlier returnedObject value still gives Success.
        if (returnedObject.Value != null) return TaskStatus.Success;


        return TaskStatus.Failure;
    }

    public override void OnEnd()
    {
        
    }
}
