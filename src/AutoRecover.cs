/*
 * Returns its own GameObject to the pool named PoolName once Timer seconds have passed since it
 * was last enabled.
 */
using UnityEngine;

public class AutoRecover : MonoBehaviour
{
    public float Timer = 1.0f;
    public string PoolName;

    float _CurTime;

    private void Update()
    {
        _CurTime -= Time.deltaTime;
        if (_CurTime < 0)
        {
            PoolManager.PoolsArray[PoolName].RecoverGameObject(gameObject);
        }
    }

    private void OnEnable()
    {
        _CurTime = Timer;
    }
}
