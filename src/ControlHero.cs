/*
 * The player-controlled CtrlUnit. Each frame it updates status, refreshes the special button,
 * moves from the on-screen joystick and handles jumping. Setting Money also updates the coin text
 * on UI3Page when that page exists.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ControlHero : CtrlUnit
{
    public override int Money { get => base.Money; set 
        {
            base.Money = value;

            if (UI3Page.Instance)
            {
                UI3Page.Instance.SetCoinText(Money);
            }
        } }

    float faceDir;

    void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
        animator = GetComponent<Animator>();
    }

    void Start()
    {
        InitEvent();
    }

    void Update()
    {
        CalStatus();

        RefreshUI();

        Movement();

        CommonJump();
    }

    void Movement()
    {
        // While attacking or stunned, the hero neither moves nor turns.
        if (IsAttacking||IsStun)
            return;

        // In XiLuo, movement is replaced by attacks: each Fire1 press triggers AttackAction.
        if (IsXiLuo)
        {
            if (Input.GetButtonDown("Fire1"))
            {
                AttackAction();
            }
            return;
        }

        float horInput = CtrlGameManager.Instance.MJoystick.Horizontal;

        if (!IsAttacking && horInput != 0)
        {
            // SmoothStep with t = 1 returns its target, so the velocity jumps straight to input
            // times speed. LouTou halves the speed, on top of the 2 points taken by the buff.
            rb.velocity = new Vector2(Mathf.SmoothStep(rb.velocity.x, horInput * (IsLouTou ? Speed / 2 : Speed), 1), rb.velocity.y);
            animator.SetBool("Walking", true);
        }
        else
        {
            animator.SetBool("Walking", false);
        }
        if (horInput != 0)
        {
            if (horInput < 0)
            {
                transform.eulerAngles = new Vector3(0, 180, 0);
            }
            else if (horInput > 0)
            {
                transform.eulerAngles = new Vector3(0, 0, 0);
            }
        }
    }

    public override void XiLuoAction()
    {
        base.XiLuoAction();

        UI0Page.Instance.XiLuo(XLPower);
    }

    bool isRdown;

    IEnumerator ResetRDown()
    {
        yield return new WaitForSeconds(0.15f);
        isRdown = false;
    }

    protected void RefreshUI()
    {
        // The button is usable once the cooldown has elapsed. A unit that uses the special slider
        // can use it while not in special state instead.
        CtrlGameManager.Instance.SpecialButton.interactable = !NeedSpecialSlider ? _CDTimer <= 0 : !IsSpecial;

        if(!NeedSpecialSlider && _CDTimer > 0)
        CtrlGameManager.Instance.SpecialButton.GetComponent<Image>().fillAmount = 1 - _CDTimer / _SpecialCD;
    }
}
