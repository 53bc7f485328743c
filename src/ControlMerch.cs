/*
 * A shop item that fades in when enabled and bobs while its ControlXMB is on. While a hero
 * overlaps it, a price tag shows in UI3Page. BuyThis marks it bought, notifies the ControlXMB and
 * hides the tag for a hero buyer. It then shrinks the item back into the _Merchs pool and usually
 * charges the price. _CurXMB is set from code and must be assigned before Update runs.
 */
using DG.Tweening;
using UnityEngine;

public class ControlMerch : MonoBehaviour
{
    public int Price;
    public ItemFunc.SnackType CurSnackType;

    private ControlHero _CurHero;
    private Vector3 _InitPos;
    private float _YTar;
    private bool _IsBought = false;
    public bool IsBought
    {
        get
        {
            return _IsBought;
        }

        set
        {
            _IsBought = value;
        }
    }

    private Vector3 _OriScale;
    private Color _OriColor;
    [HideInInspector]
    public ControlXMB _CurXMB;

    private void Awake()
    {
        _OriScale = transform.localScale;
        _OriColor = GetComponent<SpriteRenderer>().color;
    }
    /// <summary>
    /// Resets state for reuse from the pool. _InitPos is captured here, so the bob centres on the
    /// spawn position.
    /// </summary>
    private void OnEnable()
    {
        IsBought = false;
        _CurHero = null;
        _InitPos = transform.position;
        transform.localScale = _OriScale;
        GetComponent<SpriteRenderer>().color = Color.clear;
        GetComponent<SpriteRenderer>().DOColor(_OriColor, 0.5f);
    }

    private void Update()
    {
        if (!IsBought && _CurXMB.IsOn)
        {
            // Swings ±0.5 units around the start height, one cycle every 2π seconds, with z forced
            // to 0.
            _YTar = _InitPos.y + 0.5f * Mathf.Sin(Time.time);
            transform.position = new Vector3(transform.position.x, _YTar, 0);
        }
    }

    /// <summary>
    /// Reruns the enter logic each step until a hero is recorded.
    /// </summary>
    private void OnTriggerStay2D(Collider2D collision)
    {
        // 显示计数
        if (!_CurHero)
        {
            OnTriggerEnter2D(collision);
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(IsBought)
        {
            return;
        }
        ControlHero ch = collision.gameObject.GetComponent<ControlHero>();
        if(ch)
        {
            _CurHero = ch;
            UI3Page.Instance?.TogglePriceTag(true, Price, ch, this);
        }
    }
    private void OnTriggerExit2D(Collider2D collision)
    {
        if(collision.gameObject.GetComponent<ControlHero>())
        {
            _CurHero = null;
            UI3Page.Instance?.TogglePriceTag(false, 0, null, null);
        }
    }

    /// <summary>
    /// Returns false once bought, so a second call never charges again.
    /// </summary>
    public bool BuyThis(CtrlUnit buyer)
    {
        if (!IsBought)
        {
            IsBought = true;
            _CurXMB.CheckSell();
            if (buyer as ControlHero)
            {
                _CurHero = null;
                UI3Page.Instance?.TogglePriceTag(false, 0, null, null);
            }
            // The item goes back to the pool only after the one-second shrink. OnEnable restores
            // the scale on reuse.
            transform.DOScale(0, 1).OnComplete(()=> {
                PoolManager.PoolsArray["_Merchs"].RecoverGameObject(this.gameObject);
            });
            // The roll is a float in [0, 99]. With SheZhangProb 30, rolls below 30 (about 30% of
            // them) skip payment.
            if (Random.Range(0f, 99f) >= buyer.SheZhangProb)
            {
                buyer.Money -= Price;
            }
            Kernal.SoundManagerAddOne.Instance.PlaySound("coinf");
            return true;
        }
        return false;
    }
}
