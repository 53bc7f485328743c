/*
 * A decoy unit with a billion HP that joins its shooter's side and counts the damage it takes.
 * When its timer runs out it applies a payoff based on its type, then unregisters and returns to
 * the "_Items" pool. AfterEnable must be called after the pool spawns it: that call sets the
 * shooter, which registers it. Green spawns a SuckBlood drop that is given the recorded damage.
 * Blue moves the shooter onto the decoy and heals it. Red turns on a drip effect and plays a sound
 * when it is set up.
 */
using System.Collections.Generic;
using UnityEngine;
using static ToolExtender;

public class ControlDummie : CtrlUnit
{
    public enum DummieType { Green, Red, Blue }
    private float _DamageGot;
    private CtrlUnit _Shooter;
    private float _Timer;
    private DummieType _CurDummType;
    /// <summary>
    /// Copies the shooter's tag before registering, so the decoy lands in Heros or Enemies by that
    /// tag; RemoveFromGM later picks the list by the same tag.
    /// </summary>
    public CtrlUnit Shooter { get => _Shooter; set { _Shooter = value; if (_Shooter) { tag = _Shooter.tag; if (CompareTag(PlayerTag)) { CtrlGameManager.Instance.Heros.Add(this); } else { CtrlGameManager.Instance.Enemies.Add(this); } } } }
    public float Timer { get => _Timer; set => _Timer = value; }
    public DummieType CurDummType { get => _CurDummType; set => _CurDummType = value; }
    public float DamageGot { get => _DamageGot; set => _DamageGot = value; }

    public ControlDrips CurDrip;

    private void Awake()
    {
        // A huge pool so the decoy effectively never dies within its lifetime.
        MaxHP = 1000000000;
        HP = MaxHP;
    }

    /// <summary>
    /// Resets pooled state on every reuse. The 6-second timer is only a default until AfterEnable
    /// overrides it.
    /// </summary>
    public override void OnEnable()
    {
        base.OnEnable();
        DamageGot = 0;
        Timer = 6;
        HP = MaxHP;
    }
    // Update is called once per frame
    void Update()
    {
        // DestroyThis only unregisters and drops the HP bar; the object stays active and the timer
        // below still runs.
        if (!Shooter||Shooter.IsDead)
        {
            DestroyThis();
        }
        Timer -= Time.deltaTime;
        if (Timer <= 0)
        {
            // The payoff runs first, while Shooter and the list registration are still intact;
            // only then does it unregister and go back to the pool.
            BeforeDisProcess();
            DestroyThis();
            PoolManager.PoolsArray["_Items"].RecoverGameObject(gameObject);
        }
    }
    public void AfterEnable(CtrlUnit shooter, float lastt, DummieType curt)
    {
        Shooter = shooter;
        Timer = lastt;
        CurDummType = curt;
        // The drip effect is visible only on Red decoys.
        CurDrip.gameObject.SetActive(CurDummType == DummieType.Red);
        switch (CurDummType)
        {
            case DummieType.Green:
                break;
            case DummieType.Red:
                Kernal.SoundManagerAddOne.Instance.PlaySound("pengshe");
                break;
            case DummieType.Blue:
                break;
            default:
                break;
        }
        
    }

    private void BeforeDisProcess()
    {
        // No payoff if the shooter was lost or died before expiry.
        if (Shooter && !Shooter.IsDead)
        {
            switch (CurDummType)
            {
                case DummieType.Green:
                    GameObject go = PoolManager.PoolsArray["_Items"].BirthGameObject("SuckBlood", transform.position, Quaternion.identity);
                    if (go.GetComponent<ControlDrop>()&&Shooter)
                    {
                        go.GetComponent<ControlDrop>().TargetDamage = DamageGot;
                        go.GetComponent<ControlDrop>().Owner = Shooter;
                    }
                    break;
                case DummieType.Red:
                    Shooter.Heal(DamageGot);
                    break;
                case DummieType.Blue:
                    Shooter.transform.position = transform.position;
                    Shooter.Heal(DamageGot);
                    break;
                default:
                    break;
            }

        }
    }

    /// <summary>
    /// For non-Red types it accumulates damage after crit, e.g. 20 at criFactor 1.5 adds 30.
    /// </summary>
    internal override void GetDamage(float damage, float criFactor = 1)
    {
        base.GetDamage(damage, criFactor);
        if (CurDummType != DummieType.Red)
        {
            DamageGot += damage * criFactor;
        }
    }
    private void RemoveFromGM()
    {
        if (CtrlGameManager.Instance)
        {
            if (CompareTag(PlayerTag))
            {
                CtrlGameManager.Instance.Heros.Remove(this);
            }
            else
            {
                CtrlGameManager.Instance.Enemies.Remove(this);
            }
        }
    }
    /// <summary>
    /// Decoys take no buffs; callers receive null instead of a buff.
    /// </summary>
    public override ControlBuff AddBuff(ControlBuff.BuffType cftype, float ltime, Quaternion qt, Vector3 locs, Vector3 locpos)
    {
        return null;
    }
    /// <summary>
    /// Being pooled or disabled also unregisters the decoy, so it never lingers in the manager's
    /// lists.
    /// </summary>
    private void OnDisable()
    {
        DestroyThis();
    }

    void DestroyThis()
    {
        RemoveFromGM();
        if (HPSlider)
        {
            Destroy(HPSlider);
        }
    }
}
