/*
 * A pooled snack has two states. When held (not pickable) it is kinematic with no gravity and a
 * trigger collider. When loose (pickable) it is dynamic with gravity, a solid collider and
 * auto-recover. A living unit that touches a pickable gift returns it to the "_Items" pool. It
 * credits an SBing thrower when a non-neutral gift hits someone else, may apply LouTou if the gift
 * is rotten, and then runs the snack's item effect and sound.
 */
using UnityEngine;

public class ControlGift : MonoBehaviour
{
    [SerializeField] ItemFunc.SnackType _CurSnackType;
    public ItemFunc.SnackType CurSnackType { get => _CurSnackType; set => _CurSnackType = value; }
    public bool IsPickable { get => _IsPickable; 
        
        set 
        { 
            _IsPickable = value;
            ResetGift();
        } 
    
    }
    public CtrlUnit OwnerUnit { get => _OwnerUnit; set => _OwnerUnit = value; }

    public bool IsForStay { get => _IsForStay; set => _IsForStay = value; }
    public bool IsRot { get => _IsRot; set
        {
            _IsRot = value;
            // SuperJianLiBao snacks can never be rotten, and their tint is left unchanged.
            if (CurSnackType == ItemFunc.SnackType.SuperJianLiBao)
            {
                _IsRot = false;
                return;
            }
            if (GetComponent<SpriteRenderer>()) GetComponent<SpriteRenderer>().color = _IsRot ? Color.green : Color.white;
        }
    }
    public bool IsNeutral { get => _IsNeutral; set => _IsNeutral = value; }

    bool _IsPickable;
    bool _IsForStay;
    bool _IsRot;
    bool _IsNeutral;

    Rigidbody2D _rb;
    Collider2D _c2d;
    CtrlUnit _OwnerUnit;
    CtrlUnit _TargetUnit;

    void Awake()
    {
        _c2d = GetComponent<Collider2D>();
        _rb = GetComponent<Rigidbody2D>();
    }

    void OnEnable()
    {
        // A reused gift starts in the held state. IsRot is not reset here.
        IsPickable = false;
        IsForStay = false;
        IsNeutral = false;
    }

    void OnCollisionStay2D(Collision2D collision)
    {
        // With IsForStay set, a gift lying against a unit is picked up on any contact frame, not
        // only on the first.
        if (IsForStay)
            OnCollisionEnter2D(collision);
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (!IsPickable)
            return;

        _TargetUnit = collision.gameObject.GetComponent<CtrlUnit>();

        if (_TargetUnit && !_TargetUnit.IsDead)
        {
            PoolManager.PoolsArray["_Items"].RecoverGameObject(this.gameObject);

            // Neutral gifts, ownerless gifts and gifts caught by their own thrower give no credit.
            if (!IsNeutral && _TargetUnit != OwnerUnit && OwnerUnit != null)
            {
                ShooterProcess();
            }

            AddRotEffect();

            // An enhanced TieDan scales the effect by agility * 0.01 + 1, so agility 50 gives 1.5.
            // Every other case uses 1.
            ItemFunc.ItemEffect(_CurSnackType, _TargetUnit, _TargetUnit.SEnhanced && _TargetUnit._curHeroType == CtrlUnit.HeroType.TieDan ? _TargetUnit.CurHeroData.GetCurAgi() * 0.01f + 1 : 1);

            ItemFunc.PlayItemSound(_TargetUnit);
        }
    }

    void ShooterProcess()
    {
        if (OwnerUnit._curHeroType == CtrlUnit.HeroType.SBing)
        {
            // Each hit gives an SBing thrower 20 special and 1 coin.
            OwnerUnit.Special += 20;
            OwnerUnit.Money += 1;
        }
    }

    void AddRotEffect()
    {
        if (IsRot)
        {
            // A LengZi in special state is immune to the rot effect.
            if (_TargetUnit._curHeroType == CtrlUnit.HeroType.LengZi && _TargetUnit.IsSpecial)
            { }
            else
                _TargetUnit.AddBuff(ControlBuff.BuffType.LouTou, 1.5f, -1f);
        }
    }

    void ResetGift()
    {
        if (GetComponent<AutoRecover>())
            GetComponent<AutoRecover>().enabled = _IsPickable;
        _rb.bodyType = _IsPickable? RigidbodyType2D.Dynamic: RigidbodyType2D.Kinematic;
        _rb.gravityScale = _IsPickable?1:0;
        _c2d.isTrigger = !_IsPickable;
    }
}
