using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static ControlBuff;
using static ControlPointCard;
using static ToolExtender;

/// <summary>
/// What every hero, enemy, ally and dummy is: stats from its HeroData and equips, HP and special,
/// buffs, attack, special, jump and XiLuo mashing. The subclasses drive it from their own Update.
/// </summary>
public class CtrlUnit : MonoBehaviour
{
    public enum HeroType { CaiDaoNiu, PangGe, LengZi, LongGe, Aniu, LiuZi, TieDan, SBing }
    public HeroType _curHeroType;

    // Length of a special; a slider unit's full bar drains in this time.
    const float SpecialTime = 5;

    protected Rigidbody2D rb;
    protected Animator animator;
    [SerializeField] protected Transform FirePos;
    [SerializeField] protected GameObject HPSlider;
    [SerializeField] protected float _SpecialCD = 5;
    protected float XLPower = 1;
    protected bool IsFury { get => FuryLevel >= 3; }

    public HeroData CurHeroData;
    public List<ControlBuff> _CurBuffs = new();
    public float _CDTimer, MaxHP, MaxSpecial, Speed, BaseDamage, CriFactor = 1, XiXuePercent, XiLuoNum;
    public float ShunShouProb, SheZhangProb, JinShiProb, LiuMianTime;
    public Vector2 CriProb;
    public int FuryLevel, XiLuoCombo;
    public bool IsDead, IsAttacking, IsStun, IsLouTou, Invisble, SEnhanced, IsXiLuo, IsInvincible, IsSpecial, IsJumping;
    public bool NeedSpecialSlider;

    float _HP;
    float _Special;
    int _Money;
    bool _JumpRising;
    float _BuffPower;
    List<PointCardType> _PointCards = new();

    /// <summary>
    /// Clamped to 0..MaxHP; reaching 0 is death. A dead unit's HP stays put until RefreshSelf.
    /// </summary>
    public float HP
    {
        get => _HP;
        set
        {
            if (IsDead)
                return;
            _HP = Mathf.Max(0, Mathf.Min(value, MaxHP));
            RefreshHPSlider();
            if (_HP <= 0)
                Die();
        }
    }
    public float Special { get => _Special; set => _Special = Mathf.Max(0, Mathf.Min(value, MaxSpecial)); }
    public virtual int Money { get => _Money; set => _Money = value; }

    public virtual void OnEnable()
    {
        // Dummies don't assign rb in their Awake; their tree still jumps them.
        if (!rb)
            rb = GetComponent<Rigidbody2D>();
        // Buffs go off while still dead, so a failed XiLuo's stun drops no gift.
        while (_CurBuffs.Count > 0)
            _CurBuffs[0].DisableBuff();
        IsDead = false;
    }

    public void InitProperties(HeroData hd)
    {
        CurHeroData = hd;
        MaxHP = hd.BaseHP + 10 * hd.GetCurStr();
        MaxSpecial = hd.BaseMP + hd.GetCurInt();
        Speed = hd.BaseSpeed + 0.01f * hd.GetCurAgi();
        BaseDamage = hd.GetCurStr();
        ProcessEquips();
        HP = MaxHP;
    }

    /// <summary>
    /// CaiDao, YinZhen and NaiZou have no effect.
    /// </summary>
    public void ProcessEquips()
    {
        SheZhangProb = JinShiProb = LiuMianTime = ShunShouProb = 0;
        foreach (EquipData e in CurHeroData.Equips)
        {
            switch (e.EID)
            {
                case EquipName.SheZhang: SheZhangProb += e.Power; break;
                case EquipName.JinShi: JinShiProb += e.Power; break;
                case EquipName.LiuMian: LiuMianTime += e.Power; break;
                case EquipName.ShunShou: ShunShouProb += e.Power; break;
            }
        }
    }

    protected void InitEvent()
    {
        RefreshHPSlider();
    }

    void RefreshHPSlider()
    {
        if (HPSlider)
            HPSlider.GetComponent<Slider>().value = _HP / MaxHP;
    }

    protected void CalStatus()
    {
        if (_CDTimer > 0)
            _CDTimer -= Time.deltaTime;
        if (NeedSpecialSlider && IsSpecial)
        {
            Special -= MaxSpecial / SpecialTime * Time.deltaTime;
            IsSpecial = Special > 0;
        }
        RefreshParameter();
    }

    protected virtual void RefreshParameter()
    {
    }

    /// <summary>
    /// The unit stops acting (its own Update is switched off) until RefreshSelf.
    /// </summary>
    void Die()
    {
        IsDead = true;
        IsAttacking = IsSpecial = IsJumping = false;
        enabled = false;
        rb.velocity = Vector2.zero;
        animator.SetBool("Walking", false);
        if (CompareTag(EnemyTag))
            PoolManager.PoolsArray["_Items"].BirthGameObject("DropEquip", transform.position, Quaternion.identity).GetComponent<ControlDropEquip>().GetRandomEquip();
        CtrlGameManager.Instance.EndGame(this);
    }

    public void RefreshSelf(Vector2 pos)
    {
        OnEnable();
        enabled = true;
        transform.position = pos;
        HP = MaxHP;
        IsAttacking = IsStun = IsLouTou = Invisble = SEnhanced = IsXiLuo = IsInvincible = IsSpecial = IsJumping = false;
        rb.velocity = Vector2.zero;
    }

    internal virtual void GetDamage(float damage, float criFactor = 1)
    {
        if (IsDead || IsInvincible)
            return;
        HP -= damage * criFactor;
        if (criFactor > 1)
            AddFloatText(this, (int)(damage * criFactor) + "");
        else
            this.AddFloatText((int)damage + "", Color.white, Vector3.zero);
    }

    public void Heal(float amount)
    {
        if (IsDead)
            return;
        HP += amount;
        this.AddFloatText("+" + (int)amount, Color.green, Vector3.zero);
    }

    public void MagicRec(float amount)
    {
        Special += amount;
    }

    public void AttackAction()
    {
        if (IsXiLuo)
        {
            XiLuoAction();
            return;
        }
        if (IsDead || IsStun || IsAttacking)
            return;
        IsAttacking = true;
        CriFactor = Random.Range(0f, 1f) < CriProb.x ? CriProb.y : 1;
        animator.SetTrigger("Attack");
        switch (_curHeroType)
        {
            case HeroType.LiuZi:
                ControlPointCard pc = Throw("PointCard").GetComponent<ControlPointCard>();
                pc.Shooter = this;
                // Gray is left out: it comes only from lacking Special.
                PointCardType t = (PointCardType)Random.Range(0, 4);
                pc.CurCardType = t == PointCardType.Gray ? PointCardType.White : t;
                pc.IsSplit = pc.CurCardType == PointCardType.Red;
                break;
            case HeroType.PangGe:
                Throw("Sliper").GetComponent<ControlSliper>().Shooter = this;
                break;
            default:
                Strike();
                break;
        }
        StartCoroutine(EndAttack());
    }

    GameObject Throw(string item)
    {
        GameObject go = PoolManager.PoolsArray["_Items"].BirthGameObject(item, FirePos.position, Quaternion.identity);
        go.transform.right = FirePos.right;
        Rigidbody2D body = go.GetComponent<Rigidbody2D>();
        body.velocity = Vector2.zero;
        body.AddForce(FirePos.right * 15, ForceMode2D.Impulse);
        return go;
    }

    /// <summary>
    /// Melee: hits the nearest living opponent within 1.5 units on the side the unit faces.
    /// </summary>
    void Strike()
    {
        CtrlUnit target = null;
        float reach = 1.5f;
        foreach (CtrlUnit u in CompareTag(PlayerTag) ? CtrlGameManager.Instance.Enemies : CtrlGameManager.Instance.Heros)
        {
            float d = Vector2.Distance(u.transform.position, transform.position);
            if (!u.IsDead && d <= reach && (u.transform.position.x - transform.position.x) * transform.right.x >= 0)
            {
                reach = d;
                target = u;
            }
        }
        if (target)
        {
            target.GetDamage(BaseDamage, CriFactor);
            if (XiXuePercent > 0)
                Heal(BaseDamage * XiXuePercent * CriFactor / 100);
        }
        CriFactor = 1;
    }

    IEnumerator EndAttack()
    {
        yield return new WaitForSeconds(0.4f);
        IsAttacking = false;
    }

    public IEnumerator SpecialAction()
    {
        if (IsDead || IsStun || IsSpecial || _CDTimer > 0 || NeedSpecialSlider && Special <= 0)
            yield break;
        IsSpecial = true;
        if (_curHeroType == HeroType.LiuZi)
        {
            // The mix's first letter (B, G or R) is the dummy's colour.
            var dt = (ControlDummie.DummieType)"GRB".IndexOf(CalMostPointCard(_PointCards).ToString()[0]);
            PoolManager.PoolsArray["_Items"].BirthGameObject("Dummie", FirePos.position, Quaternion.identity).GetComponent<ControlDummie>().AfterEnable(this, SpecialTime, dt);
        }
        // A slider unit's special ends when CalStatus has drained the bar.
        if (NeedSpecialSlider)
            yield break;
        yield return new WaitForSeconds(SpecialTime);
        IsSpecial = false;
        _CDTimer = _SpecialCD;
    }

    /// <summary>
    /// Keeps the last three Blue, Green or Red cards thrown, for LiuZi's special.
    /// </summary>
    public void AddPointCard(PointCardType pct)
    {
        if (pct > PointCardType.Red)
            return;
        _PointCards.Add(pct);
        if (_PointCards.Count > 3)
            _PointCards.RemoveAt(0);
    }

    public IEnumerator JumpAction()
    {
        if (IsDead || IsStun || IsXiLuo || IsJumping && _curHeroType != HeroType.LengZi)
            yield break;
        IsJumping = true;
        _JumpRising = true;
        rb.velocity = new Vector2(rb.velocity.x, 0);
        rb.AddForce(Vector2.up * 8, ForceMode2D.Impulse);
        // The impulse acts at the next physics step: till then the unit is not yet airborne.
        yield return new WaitForSeconds(0.2f);
        _JumpRising = false;
    }

    /// <summary>
    /// Ends a jump once the unit stands again (the ground stops its vertical speed).
    /// </summary>
    protected void CommonJump()
    {
        if (IsJumping && !_JumpRising && Mathf.Abs(rb.velocity.y) < 0.01f)
            IsJumping = false;
    }

    /// <summary>
    /// AI walking; ver below 0 pushes the unit down.
    /// </summary>
    public void Walking(float hor, float ver)
    {
        if (IsDead || IsStun || IsXiLuo)
            return;
        rb.velocity = new Vector2(hor * (IsLouTou ? Speed / 2 : Speed), rb.velocity.y);
        if (ver < 0)
            rb.AddForce(Vector2.up * ver * Speed);
        animator.SetBool("Walking", hor != 0);
        if (hor != 0)
            transform.eulerAngles = new Vector3(0, hor < 0 ? 180 : 0, 0);
    }

    /// <summary>
    /// 0 when no wall is within range, else the direction away from the first one that is.
    /// </summary>
    public float IsCloseToAnyWall(float range)
    {
        foreach (GameObject w in CtrlGameManager.Instance.Walls)
        {
            float dx = transform.position.x - w.transform.position.x;
            if (Mathf.Abs(dx) <= range)
                return dx < 0 ? -1 : 1;
        }
        return 0;
    }

    public float CloseToAnyWall(float dir, float range)
    {
        return dir * IsCloseToAnyWall(range) < 0 ? -dir : dir;
    }

    /// <summary>
    /// One press of the mash that frees the unit from XiLuo; each press drops a LuoSi gift.
    /// </summary>
    public virtual void XiLuoAction()
    {
        if (!IsXiLuo || IsDead)
            return;
        XiLuoNum -= XLPower;
        ControlSpawn.Instance.BirthGift(this, transform);
        if (XiLuoNum <= 0)
            IsXiLuo = false;
    }

    public void AddBuff(BuffType bt, float ltime, float power)
    {
        // Passed on through a field: dummies override the 5-argument form.
        _BuffPower = power;
        AddBuff(bt, ltime, Quaternion.identity, Vector3.one, Vector3.zero);
        _BuffPower = 0;
    }

    /// <summary>
    /// A buff of a type already on is only restarted, not stacked.
    /// </summary>
    public virtual ControlBuff AddBuff(BuffType bt, float ltime, Quaternion qt, Vector3 locs, Vector3 locpos)
    {
        ControlBuff buff = _CurBuffs.Find(b => b.CurBuff == bt);
        if (buff)
        {
            buff.Timer = ltime;
            return buff;
        }
        buff = PoolManager.PoolsArray["_Buffs"].BirthGameObject("Buff", transform.position, Quaternion.identity).GetComponent<ControlBuff>();
        buff.transform.SetParent(transform);
        buff.transform.localRotation = qt;
        buff.transform.localScale = locs;
        buff.transform.localPosition = locpos;
        buff.CurBuff = bt;
        buff.LastTime = ltime;
        buff.Power = _BuffPower;
        _CurBuffs.Add(buff);
        buff.HandleBuff(true);
        return buff;
    }

    public void RemoveBuff(ControlBuff cb)
    {
        _CurBuffs.Remove(cb);
    }

    public void RemoveBuff(BuffType bt)
    {
        foreach (ControlBuff b in _CurBuffs.FindAll(b => b.CurBuff == bt))
            b.DisableBuff();
    }
}
