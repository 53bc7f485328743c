/*
 * A pooled buff object applies a timed status effect to the CtrlUnit found on its parent
 * transform. HandleBuff(true) binds that unit, resets the timer and applies the effect chosen by
 * CurBuff, and HandleBuff(false) reverses it. While a unit is bound, Update counts the timer down
 * and runs the per-frame effects in HandleUpdateBuff. When the timer runs out, DisableBuff
 * unregisters the buff from the unit, reverses the effect and returns the object to the "_Buffs"
 * pool. OnEnable clears the bound unit so that a reused object rebinds to its new parent.
 */
using UnityEngine;

public class ControlBuff : MonoBehaviour
{
    public enum BuffType
    {
        Hot,
        LouTou,
        Invisble,
        Stun,
        SEnhanced,
        XiLuo,
        HealLoop,
        SuperHot,
        XiXue,
        XunJie,
        BaoFu
    }

    [SerializeField] BuffType _CurBuff;
    public float LastTime { get => _LastTime; set => _LastTime = value; }
    [SerializeField] float _LastTime;

    CtrlUnit _TargetUnit;

    public BuffType CurBuff { get => _CurBuff; set => _CurBuff = value; }

    float _Timer;
    public float Timer { get => _Timer; set => _Timer = value; }
    public float Power { get => _Power; set => _Power = value; }

    float _Power;

    void Awake()
    {
        Timer = LastTime;
    }

    void OnEnable()
    {
        // Clearing the target means Update does nothing until HandleBuff binds this reused object
        // to its new parent unit.
        _TargetUnit = null;

        Timer = LastTime;
    }

    void Update()
    {
        // The timer only runs once HandleBuff has bound a unit, so a buff that was never switched
        // on never expires by itself.
        if (_TargetUnit)
        {
            Timer -= Time.deltaTime;

            HandleUpdateBuff();

            // HandleUpdateBuff may already have ended it this frame.
            if (Timer <= 0 && gameObject.activeSelf)
            {
                DisableBuff();
            }
        }
    }

    /// <summary>
    /// Several cases change stats additively and undo the change on off (LouTou speed, XiXue,
    /// XunJie, BaoFu), so each on call must be matched by exactly one off call for the stats to
    /// return to where they were.
    /// </summary>
    public void HandleBuff(bool isOn)
    {
        if (!_TargetUnit)
            _TargetUnit = transform.parent?.GetComponent<CtrlUnit>();
        if (!_TargetUnit)
            return;

        if (isOn)
            Timer = LastTime;

        switch (CurBuff)
        {
            case BuffType.Hot:
                // The off branch sets the value to zero rather than to the value it had before, so
                // ending Hot also clears any crit chance set by SuperHot.
                _TargetUnit.CriProb = isOn ? new Vector2(0.3f, 3) : new Vector2(0, 0);
                break;
            case BuffType.LouTou:
                _TargetUnit.IsLouTou = isOn;
                // While LouTou is active, speed is lowered by 2, and the off call adds the 2 back.
                _TargetUnit.Speed += isOn ? -2 : 2;
                _TargetUnit.IsAttacking = false;
                break;
            case BuffType.Invisble:
                _TargetUnit.Invisble = isOn;
                break;
            case BuffType.Stun:
                _TargetUnit.IsStun = isOn;
                _TargetUnit.IsAttacking = false;

                // Random.Range with ints returns 0 to 99, so values under 30 give a 30% chance of
                // a gift when the stun starts.
                if (isOn && !_TargetUnit.IsDead && Random.Range(0, 100) < 30)
                    _TargetUnit.PopOutRandomGift(_TargetUnit.transform.position);
                break;
            case BuffType.SEnhanced:
                _TargetUnit.SEnhanced = isOn;
                break;
            case BuffType.XiLuo:
                if (isOn)
                    _TargetUnit.XiLuoNum = Mathf.Max(3, 15f - _TargetUnit.CurHeroData.GetCurAgi() * 0.001f);
                // The buff ended while the unit was still in XiLuo, so the combo is reset and a
                // Stun buff is added.
                if (!isOn && _TargetUnit.IsXiLuo)
                {
                    _TargetUnit.XiLuoCombo = 0;
                    _TargetUnit.AddBuff(BuffType.Stun, 1, Quaternion.Euler(-60, 0, 0), Vector3.one, new Vector3(1, 9, 0));
                }
                // The unit has already left XiLuo, so it is released and its combo grows. The heal
                // is 5% of max HP times the combo: combo 3 on 1000 max HP heals 150.
                if (!isOn && !_TargetUnit.IsXiLuo)
                {
                    _TargetUnit.IsStun = false;
                    _TargetUnit.IsAttacking = false;
                    _TargetUnit.XiLuoCombo++;
                    if (_TargetUnit.XiLuoCombo > 1)
                    {
                        _TargetUnit.AddFloatText("X" + _TargetUnit.XiLuoCombo, Color.yellow, Vector3.up);
                    }
                    _TargetUnit.Heal(_TargetUnit.MaxHP * 0.05f * _TargetUnit.XiLuoCombo);

                    // The cast yields null when another game manager type is running, so the
                    // counts are only tallied in that battle mode.
                    CtrlXiLuoBattleManager xiluoBattle = CtrlGameManager.Instance as CtrlXiLuoBattleManager;
                    if (xiluoBattle)
                    {
                        if (_TargetUnit.CompareTag("Player"))
                        {
                            xiluoBattle.HeroCount += _TargetUnit.XiLuoCombo;
                        }
                        else if (_TargetUnit.CompareTag("Enemy"))
                        {
                            xiluoBattle.EnemyCount += _TargetUnit.XiLuoCombo;
                        }
                    }
                }
                // This line must come after the branches above, because they read the previous
                // value of IsXiLuo.
                _TargetUnit.IsXiLuo = isOn;
                if (_TargetUnit.GetComponent<ControlHero>())
                {
                    UI0Page.Instance.IsXiLuo = isOn;
                }
                break;
            case BuffType.SuperHot:
                _TargetUnit.CriProb = isOn ? new Vector2(0.5f, 5) : new Vector2(0f, 0);
                break;
            case BuffType.XiXue:
                // Power is read both when the buff switches on and when it switches off, so it
                // must stay the same in between for the percentage to cancel out.
                _TargetUnit.XiXuePercent += isOn ? 50 + Power : -(50 + Power);
                break;
            case BuffType.XunJie:
                _TargetUnit.Speed += isOn ? +3 : -3;
                break;
            case BuffType.BaoFu:
                _TargetUnit.CurHeroData.Strength += isOn ? 50 : -50;
                _TargetUnit.CurHeroData.Agility += isOn ? 50 : -50;
                _TargetUnit.CurHeroData.Intelligence += isOn ? 50 : -50;
                if (isOn)
                {
                    _TargetUnit.AddFloatText(((int)_TargetUnit.CurHeroData.GetCurStr()).ToString(), Color.red, Vector3.up);
                    _TargetUnit.AddFloatText(((int)_TargetUnit.CurHeroData.GetCurAgi()).ToString(), Color.green, Vector3.zero);
                    _TargetUnit.AddFloatText(((int)_TargetUnit.CurHeroData.GetCurInt()).ToString(), Color.blue, Vector3.down);
                }
                break;
            default: break;
        }
    }
    /// <summary>
    /// 有的状态需要实时更新数据
    /// </summary>
    void HandleUpdateBuff()
    {
        switch (CurBuff)
        {
            case BuffType.Hot:
            case BuffType.SuperHot:
                // Both heat buffs drain 3% of max HP per second unless the unit is invincible. For
                // 1000 max HP that is 30 HP per second.
                if (!_TargetUnit.IsInvincible)
                    _TargetUnit.HP -= Time.deltaTime * 0.03f * _TargetUnit.MaxHP;
                break;
            case BuffType.XiLuo:
                // XiLuo can end before its timer once the count has run out and the unit is no
                // longer in XiLuo.
                if (_TargetUnit.XiLuoNum <= 0 && !_TargetUnit.IsXiLuo)
                {
                    DisableBuff();
                }
                break;
            case BuffType.HealLoop:
                // Heals 5% of max HP per second, for example 50 HP per second at 1000 max HP.
                _TargetUnit.HP += Time.deltaTime * 0.05f * _TargetUnit.MaxHP;
                break;
            default: break;
        }
    }

    public void DisableBuff()
    {
        // The buff is unregistered first, then reversed while _TargetUnit is still set, and
        // recycled last. Recycling later triggers OnEnable, which clears the target.
        _TargetUnit.RemoveBuff(this);
        HandleBuff(false);
        PoolManager.PoolsArray["_Buffs"].RecoverGameObject(gameObject);
    }
}
