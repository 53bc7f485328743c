/*
 * A CtrlUnit driven by a BehaviorTree instead of player input. On Start it registers events, picks
 * the nearest opposing unit and gives it to the tree as "Target". Units tagged Player also get the
 * first hero as "FriendTarget". Each frame it counts down the Skill1 cooldown, updates its status
 * and handles jumping. RefreshParameter copies IsSpecial and IsFury into tree variables.
 */
using BehaviorDesigner.Runtime;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ControlEnemy : CtrlUnit
{
    float skill1CD;
    BehaviorTree tree;
    GameObject _CurTarget;
    float _distance;

    public float Skill1CD { get => skill1CD; set => skill1CD = value; }
    public BehaviorTree Tree { get => tree; set => tree = value; }

    void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
        animator = GetComponent<Animator>();
        Tree=GetComponent<BehaviorTree>();
    }
    void Start()
    {
        InitEvent();

        ChooseNearPlayer();

        // The target is chosen only once, at Start. It stays null if there are no opposing units.
        Tree?.SetVariableValue("Target", _CurTarget);

        if (this.CompareTag("Player"))
        {
            // A Player-tagged unit needs at least one entry in Heros here.
            Tree?.SetVariableValue("FriendTarget", CtrlGameManager.Instance.Heros[0].gameObject);
        }
    }
    void Update()
    {
        if (Skill1CD > 0)
            Skill1CD -= Time.deltaTime;

        CalStatus();

        CommonJump();
    }

    /// <summary>
    /// Skill1 fires the attack event and starts a 15-second cooldown. It then grows a NoodleOut
    /// item under FirePos from zero to scale 3 over 2 seconds. After 1 second the body gets an
    /// impulse of 75 toward x = 0. When the growth finishes, a Noodles prefab is placed 0.72 to the
    /// left of the item. One second later the item shrinks and IsAttacking clears, so the unit is
    /// locked for about 3 seconds.
    /// </summary>
    public void Skill1()
    {
        if (!IsAttacking && Skill1CD <= 0)
        {
            IsAttacking = true;

            CtrlGameManager.Instance.EnemyAttackEvent.Invoke(this.gameObject, this.gameObject);

            Skill1CD = 15;
            var go = PoolManager.PoolsArray["_Items"].BirthGameObject("NoodleOut", FirePos.position, Quaternion.identity);
            // Parenting the item to FirePos keeps it at the firing point while the unit moves.
            go.transform.parent = FirePos;
            go.transform.localScale = Vector3.zero;
            DOVirtual.DelayedCall(1, () => { rb.AddForce(new Vector2(transform.position.x > 0 ? -5 : 5, 0) * 15, ForceMode2D.Impulse); });
            go.transform.DOScale(new Vector3(3, 3, 3), 2).OnComplete(() => 
            {
                Kernal.SoundManagerAddOne.Instance.PlaySound("mianhaole");
                Kernal.ResourcesManager.GetInstance().LoadAsset("Prefabs/Noodles", true, null).transform.position = go.transform.position-new Vector3(0.72f,0,0);

                DOVirtual.DelayedCall(1, () => { go.transform.DOScale(Vector3.zero, 2); IsAttacking = false; }); 
            });
        }
    }

    void ChooseNearPlayer()
    {
        // The large starting distance ensures the first unit checked becomes the target.
        _distance = 999999;

        // Units tagged Enemy target heroes, and all other units target enemies.
        if (this.gameObject.CompareTag("Enemy"))
        {

            for (int i = 0; i < CtrlGameManager.Instance.Heros.Count; i++)
            {
                float dis = Vector2.Distance(this.transform.position, CtrlGameManager.Instance.Heros[i].transform.position);
                if (dis < _distance)
                {
                    _distance = dis; _CurTarget = CtrlGameManager.Instance.Heros[i].gameObject;
                }
            }
        }
        else
        {
            for (int i = 0; i < CtrlGameManager.Instance.Enemies.Count; i++)
            {
                float dis = Vector2.Distance(this.transform.position, CtrlGameManager.Instance.Enemies[i].transform.position);
                if (dis < _distance)
                {
                    _distance = dis; _CurTarget = CtrlGameManager.Instance.Enemies[i].gameObject;
                }
            }
        }
    }

    protected override void RefreshParameter()
    {
        Tree?.SetVariableValue("IsSpecial", IsSpecial);
        Tree?.SetVariableValue("IsFury", IsFury);
    }
}
