/*
 * Runs a temporary shop building that is taken from a pool. Enabling it opens the doors, and 0.6
 * seconds later it spawns one random merch per birth point and starts a countdown. The shop closes
 * when the countdown runs out or when every merch is bought, whichever comes first. Closing
 * returns the merch to "_Merchs", removes the shop from CtrlGameManager's XMBList and returns the
 * shop to "_Buildings". IsOn is both the countdown switch and the guard that lets CloseShop start
 * only once per opening.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Kernal;

public class ControlXMB : MonoBehaviour
{
    public List<Transform> MerchBirthPoint;
    public Animator CDNAni;

    private Animator XMBAni;

    private List<ControlMerch> _CMList = new List<ControlMerch>();
    private float _Timer;
    private float _TarTime = 3f;
    private bool _IsOn;

    public bool IsOn
    {
        get => _IsOn;
        set => _IsOn = value;
    }
    
    public List<ControlMerch> CMList
    {
        get => _CMList;
        set => _CMList = value;
    }


    private void Awake()
    {
        XMBAni = GetComponent<Animator>();
    }

    private void OnEnable()
    {
        XMBAni.SetBool("IsClose",false);
        // The int overload excludes the maximum, so the shop stays open for 5 or 6 seconds.
        _TarTime = Random.Range(5, 7);
        _Timer = _TarTime;
        CMList.Clear();
        
        SoundManagerAddOne.Instance.PlaySound("kaimenle");
        CDNAni.SetTrigger("KaiMen");
        XMBAni.SetTrigger("Expand");
        StartCoroutine(SummonMerch());
    }

    private void Update()
    {
        if (IsOn)
        {
            _Timer -= Time.deltaTime;
            if(_Timer<=0f&&IsOn)
            {
                StartCoroutine(CloseShop());
                IsOn = false;
            }
        }
    }

    private IEnumerator SummonMerch()
    {
        yield return new WaitForSeconds(0.6f);
        // IsOn turns on only after the delay, so neither the countdown nor CheckSell's early close
        // can start before the merch exist.
        IsOn = true;
        foreach (var b in MerchBirthPoint)
        {
            var cm= PoolManager.PoolsArray["_Merchs"].BirthRandomObject(b.position,Quaternion.identity).GetComponent<ControlMerch>();
            CMList.Add(cm);
            cm._CurXMB = this;
        }
    }

    private IEnumerator CloseShop()
    {
        for (int i = 0; i < CMList.Count; i++)
        {
            PoolManager.PoolsArray["_Merchs"].RecoverGameObject(CMList[i].gameObject);
        }
        CMList.Clear();
        
        UI3Page.Instance.TogglePriceTag(false);
        yield return new WaitForEndOfFrame();
        CDNAni.SetTrigger("KaiMen");
        XMBAni.SetBool("IsClose",true);
        yield return new WaitForSeconds(1f);
        CtrlGameManager.Instance.XMBList.Remove(this);
        PoolManager.PoolsArray["_Buildings"].RecoverGameObject(this.gameObject);
    }

    public void CheckSell()
    {
        for (int i = 0; i < CMList.Count; i++)
        {
            // Any unbought merch keeps the shop open; an empty list counts as sold out.
            if (!CMList[i].IsBought)
            {
                return;
            }
        }

        if (IsOn)
        {
            IsOn = false;
            StartCoroutine(CloseShop());
        }
    }

    public GameObject AffordMerch(int m)
    {
        // Returns the first unbought merch in list order whose Price is at most m. With prices 5,
        // 3, 2 and m = 3, it returns the second; if none qualifies, it returns null.
        for (int i = 0; i < CMList.Count; i++)
        {
            if (!CMList[i].IsBought && CMList[i].Price<= m )
            {
                return CMList[i].gameObject;
            }
        }

        return null;
    }
}
