/*
 * A pooled pickup homes in on its Owner and takes effect only when that owner touches it. A LuoSi
 * drop raises fury, a Blood drop heals by TargetDamage, and a Coin drop adds TargetDamage as
 * money. _MoveTimer is a delay: while it is positive the drop neither moves nor can be collected.
 */
using UnityEngine;

public class ControlDrop : MonoBehaviour
{
    public enum DropType
    {
        LuoSi,
        Blood,
        Coin
    }

    [SerializeField] DropType _CurDropType;

    CtrlUnit _TargetUnit;
    
    CtrlUnit _Owner;

    Rigidbody2D _RB;

    public CtrlUnit Owner { get => _Owner; set => _Owner = value; }
    public float TargetDamage { get => _TargetDamage; set => _TargetDamage = value; }

    float _TargetDamage;

    void Awake()
    {
        _RB= GetComponent<Rigidbody2D>();
    }

    void OnEnable()
    {
        // A LuoSi drop pops upward with spin and a random sideways push, then waits 1 second.
        // Other drop types can be collected at once.
        if (_CurDropType == DropType.LuoSi)
        {
            _MoveTimer = 1f;
            _RB.AddTorque(10, ForceMode2D.Impulse);
            _RB.AddForce(Vector2.up * 5 + Vector2.left * Random.Range(-1f, 1f), ForceMode2D.Impulse);
        }
        else
        {
            _MoveTimer = 0f;
        }
    }

    float _MoveTimer = 1f;

    void FixedUpdate()
    {
        if(_MoveTimer < 0 && Owner)
            _RB.MovePosition(Vector3.Lerp(transform.position, Owner.transform.position, _CurDropType== DropType.LuoSi ? Time.deltaTime * 6f : Time.deltaTime * 2f));
        _MoveTimer -= Time.deltaTime;
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if(_MoveTimer > 0)
            return;

        _TargetUnit = collision.gameObject.GetComponent<CtrlUnit>();
        
        // Only the owner can collect the drop; any other unit passes through it.
        if (_TargetUnit && _TargetUnit == _Owner)
        {
            PoolManager.PoolsArray["_Items"].RecoverGameObject(this.gameObject);

            switch (_CurDropType)
            {
                case DropType.LuoSi:
                    if (!_TargetUnit.IsXiLuo)
                        Kernal.SoundManagerAddOne.Instance.PlaySound("xiluo");
                    _TargetUnit.FuryLevel += 1;
                    break;
                case DropType.Blood:
                    _TargetUnit.Heal(TargetDamage);
                    break;
                case DropType.Coin:
                    // TargetDamage is truncated, so 2.9 adds 2 coins.
                    _TargetUnit.Money += (int)TargetDamage;
                    break;
            }
        }
    }
}
