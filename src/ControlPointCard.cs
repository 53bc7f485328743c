/*
 * A thrown card whose type decides both what it costs the shooter and what it does on a hit.
 * Setting CurCardType charges the shooter 10 Special for any type but Blue, or falls back to Gray
 * when Special is short; it then records the card on the shooter and recolours the background.
 * When the card hits a unit tagged differently from its shooter, it applies that type's effect.
 * Afterwards it returns to the "_Items" pool, unless it is Red or the shooter is SEnhanced.
 */
using TMPro;
using UnityEngine;

public class ControlPointCard : MonoBehaviour
{
    public enum PointCardType { Blue, Green, Red, Gray, White }
    private PointCardType _CurCardType;
    private CtrlUnit _Shooter;
    private bool _IsSplit;
    private float _SplitTimes;
    private CtrlUnit _Target;
    public TextMeshPro _TextMeshPro;
    public SpriteRenderer _BGImage;

    #region Properties
    public PointCardType CurCardType { get => _CurCardType; set { _CurCardType = value; UpdateCard(); } }
    public CtrlUnit Shooter { get => _Shooter; set => _Shooter = value; }
    public bool IsSplit { get => _IsSplit; set => _IsSplit = value; }
    public float SplitTimes { get => _SplitTimes; set => _SplitTimes = value; }
    #endregion

    /// <summary>
    /// Clears state left from the card's last pooled use. Because of this, Shooter and IsSplit must
    /// be set after spawning and before CurCardType.
    /// </summary>
    private void OnEnable()
    {
        Shooter = null;
        _Target = null;
        IsSplit = false;
        SplitTimes = 0f;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        _Target = collision.gameObject.GetComponent<CtrlUnit>();
        // Ignores hits with no shooter, on non-units, or on the shooter itself.
        if (!Shooter || !_Target ||Shooter == _Target)
        {
            return;
        }
        // Units sharing the shooter's tag are passed through.
        if (!Shooter.gameObject.CompareTag(_Target.gameObject.tag))
        {
            ProcessEffect();
            if (CurCardType != PointCardType.Red&&!Shooter.SEnhanced)
            {
                PoolManager.PoolsArray["_Items"].RecoverGameObject(gameObject);
            }
        }
    }

    private void UpdateCard()
    {
        // Split copies skip both the cost and the AddPointCard record.
        if (!IsSplit && Shooter)
        {
            if (CurCardType != PointCardType.Blue)
            {
                // E.g. Special 7 with Green requested becomes Gray and charges nothing; Special 25
                // drops to 15. The field is written directly so the setter does not re-run.
                if (Shooter.Special < 10)
                {
                    _CurCardType = PointCardType.Gray;
                }
                else
                {
                    Shooter.Special -= 10;
                }
            }
            // The shooter records the final type, so a downgraded card is recorded as Gray.
            Shooter.AddPointCard(CurCardType);
        }
        switch (CurCardType)
        {
            case PointCardType.Blue:
                _BGImage.color = ToolExtender.Blue;
                break;
            case PointCardType.Green:
                _BGImage.color = ToolExtender.Green;
                break;
            case PointCardType.Red:
                _BGImage.color = ToolExtender.Red;
                break;
            case PointCardType.Gray:
                _BGImage.color = Color.gray;
                break;
            case PointCardType.White:
                _BGImage.color = Color.white;
                break;
            default:
                break;
        }
    }

    private void ProcessEffect()
    {
        // ShunShouProb acts as a percent: 30 passes for 30 of the 100 possible rolls, and 100 or
        // more always passes.
        if (Shooter.ShunShouProb >= 100 || Random.Range(0, 100) < Shooter.ShunShouProb)
        {
            ToolExtender.BirthRandomGift(Shooter, Shooter.transform.position, false);
        }
        if (Shooter.XiXuePercent > 0)
        {
            // E.g. BaseDamage 20, XiXuePercent 10 and CriFactor 1.5 heal 3.
            Shooter.Heal(Shooter.BaseDamage * Shooter.XiXuePercent * Shooter.CriFactor / 100);
        }
        switch (CurCardType)
        {
            case PointCardType.Blue:
                _Target.GetDamage(Shooter.BaseDamage, Shooter.CriFactor);
                // E.g. BaseDamage 20 gives 40 Special, enough for four paid cards.
                Shooter.Special += Shooter.BaseDamage * 2;
                break;
            case PointCardType.Green:
                _Target.GetDamage(Shooter.BaseDamage, Shooter.CriFactor);
                ToolExtender.SuckBlood(_Target, Shooter, Shooter.BaseDamage * Shooter.CriFactor);
                break;
            case PointCardType.Red:
                _Target.GetDamage(Shooter.BaseDamage * 3, Shooter.CriFactor);
                // A split Red card spawns a reversed copy, up to three generations (SplitTimes 0
                // to 2).
                if (IsSplit && SplitTimes < 3)
                {
                    ControlPointCard newPC = PoolManager.PoolsArray["_Items"].BirthGameObject("PointCard", transform.position, Quaternion.identity).GetComponent<ControlPointCard>();
                    // Shooter and IsSplit are set before CurCardType, so the copy is free and not
                    // charged Special.
                    newPC.Shooter = Shooter;
                    newPC.IsSplit = true;
                    newPC.SplitTimes = SplitTimes + 1;
                    newPC.CurCardType = PointCardType.Red;
                    newPC.transform.right = -transform.right;
                    newPC.GetComponent<Rigidbody2D>().AddForce(newPC.transform.right * 15, ForceMode2D.Impulse);
                }
                break;
            case PointCardType.Gray:
                // Gray backfires: the shooter takes BaseDamage with no crit, while the target gets
                // a zero-damage hit.
                Shooter.GetDamage(Shooter.BaseDamage, 1);
                _Target.GetDamage(0, 1);
                break;
            case PointCardType.White:
                _Target.GetDamage(1, 1);
                // Steals a tenth of current agility, truncated, e.g. 47 gives 4, and also spawns a
                // gift.
                int num = (int)(Shooter.CurHeroData.GetCurAgi() * 0.1f);
                ToolExtender.EarnMoney(_Target, Shooter, num);
                _Target.Money -= num;
                ToolExtender.BirthRandomGift(Shooter, Shooter.transform.position, false);
                break;
            default:
                break;
        }
        // Crit lasts for a single card hit.
        Shooter.CriFactor = 1;
    }
}
