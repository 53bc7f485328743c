/*
 * An animated thrower that holds and then tosses random gifts. ThrowInit, run as a coroutine, does
 * one of two things. With nothing held and no throw being prepared, it plays Attack, waits 0.3 s
 * and spawns a neutral gift owned by the first hero onto FireTrans. Otherwise it just plays Throw.
 * StopThrow releases the held gift through ThrowProcess and clears the preparing flag, which
 * allows the next spawn. MoveTo turns toward a unit and steps 5 units per second horizontally.
 */
using Kernal;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ControlShooter : MonoBehaviour
{
    private Animator _Ani;
    private GameObject _LeftHandGo;
    public Transform FireTrans;
    private CtrlUnit cu;
    private bool _IsPreparing;
    private void Awake()
    {
        _Ani = GetComponent<Animator>();
    }
    private void OnEnable()
    {

    }
    public IEnumerator ThrowInit()
    {
        if (!_IsPreparing && !_LeftHandGo)
        {
            // Set before the wait so a second call during the 0.3 s goes to the Throw branch
            // instead of spawning another gift.
            _IsPreparing = true;
            _Ani.SetTrigger("Attack");
            yield return new WaitForSeconds(0.3f);
            _LeftHandGo = ControlSpawn.Instance.RandomGift(true, true, 4);
            _LeftHandGo.GetComponent<ControlGift>().IsNeutral = true;
            _LeftHandGo.GetComponent<ControlGift>().OwnerUnit = CtrlGameManager.Instance.Heros[0];
            _LeftHandGo.transform.SetParent(FireTrans, true);
            _LeftHandGo.transform.localPosition = Vector3.zero;
        }
        else
        {
            _Ani.SetTrigger("Throw");
        }
    }
    private void OnDisable()
    {
        // Ends any pending spawn or release when the shooter is disabled.
        StopAllCoroutines();
    }
    public void StopAttackNoExtra()
    {

    }
    public void StopThrow()
    {
        StartCoroutine(ThrowProcess());
    }

    IEnumerator ThrowProcess()
    {
        if (_LeftHandGo)
        {
            _LeftHandGo.transform.SetParent(null);
            // The gift is unparented first and left for a frame before it becomes pickable and
            // gets pushed.
            yield return new WaitForEndOfFrame();
            _LeftHandGo.GetComponent<ControlGift>().IsPickable = true;
            // Integer ranges exclude the max: the push is 2 or 3 upward plus 1 to 4 along the
            // facing direction.
            _LeftHandGo.GetComponent<Rigidbody2D>().AddForce(Vector2.up * Random.Range(2, 4) + transform.right.XY() * Random.Range(1, 5), ForceMode2D.Impulse);
            yield return new WaitForEndOfFrame();
            _LeftHandGo = null;
        }
        // Reset even when nothing was held, so ThrowInit can start again.
        _IsPreparing = false;
    }

    public void MoveTo(CtrlUnit cu)
    {
        // Yaw 0 faces right and 180 faces left; at equal x it faces and moves left.
        transform.eulerAngles = transform.position.x < cu.transform.position.x ? Vector3.zero : new Vector3(0, 180, 0);
        transform.position += transform.position.x < cu.transform.position.x ? Vector3.right * Time.deltaTime * 5 : Vector3.left * Time.deltaTime * 5;
    }

}
