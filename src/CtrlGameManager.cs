/*
 * Runs one battle scene. On each scene load it builds the map environment, and in the scene named
 * MOBA it spawns the player, allies and enemies from GlobalFunc data into the Heros and Enemies
 * lists. The first entry of Heros is the unit that the attack, skill and jump input methods drive.
 * EndGame checks whether either side has no live units and, after a delay, freezes time and shows
 * the end UI; RestartGame and BackToPage undo the freeze. When IsXMBOn is set, endless coroutines
 * drop coins and summon an XMB near random live enemies, kept between the two walls.
 */
using Kernal;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Rendering.Universal;

using DG.Tweening;

public class CtrlGameManager : MonoBehaviour
{
    public static CtrlGameManager Instance;

    private void Awake()
    {
        // InitGame runs on every scene load while this object exists, not just once, and the last
        // manager to wake becomes Instance.
        SceneManager.sceneLoaded += InitGame;
        Instance = this;
    }

    private void OnDestroy()
    {
        // Unsubscribing keeps a destroyed manager from being called on later scene loads.
        SceneManager.sceneLoaded -= InitGame;
    }

    [HideInInspector]
    public UnityEvent<GameObject, GameObject> EnemyAttackEvent;

    public Transform PlayerTrans, EnemyTrans;

    public UI2Page EndUI;
    /// <summary>
    /// GetXInsideWall reads entries 0 and 1, so at least two walls must be assigned when XMB
    /// summoning is on.
    /// </summary>
    public List<GameObject> Walls = new();
    public Transform XMBTrans;
    private bool _IsEndGame;
    public bool IsEndGame
    {
        get { return _IsEndGame; }
        set { _IsEndGame = value; }
    }

    protected List<ControlXMB> _XMBList = new();
    public List<ControlXMB> XMBList
    {
        get { return _XMBList; }
        set { _XMBList = value; }
    }

    protected List<CtrlUnit> _Heros = new();

    protected List<CtrlUnit> _Enemies = new();
    public List<CtrlUnit> Heros
    {
        get { return _Heros; }
        set { _Heros = value; }
    }
    public List<CtrlUnit> Enemies
    {
        get { return _Enemies; }
        set { _Enemies = value; }
    }

    /// <summary>
    /// Hold every spawned object, including ones without a CtrlUnit that never reach Heros or
    /// Enemies.
    /// </summary>
    protected GameObject[] heroarr, enemyarr;

    public Button SpecialButton;
    public FixedJoystick MJoystick;

    public bool IsXMBOn;
    /// <summary>
    /// The coroutines start only if IsXMBOn is already true at Start; setting it later has no
    /// effect.
    /// </summary>
    public virtual void Start()
    {
        if (IsXMBOn)
        {
            StartCoroutine(RandomCoin());
            StartCoroutine(SummonXMB());
        }
    }
    private void InitGame(Scene s, LoadSceneMode lsm)
    {
        InitEnv();
        // The environment is loaded for every scene, but characters only for MOBA.
        if (s.name == "MOBA")
        {
            CreateCharacters();
            InitCharacters();
        }
    }

    public virtual void EndGame(CtrlUnit curu)
    {
        StartCoroutine(ProcessGameEnd());

    }

    /// <summary>
    /// A side counts as alive only if it has a unit that is neither a ControlDummie nor dead, so an
    /// empty side or one holding only dummies ends the game.
    /// </summary>
    private IEnumerator ProcessGameEnd()
    {
        bool heroesAlive = false, enemiesAlive = false;
        for (int i = 0; i < Heros.Count; i++)
        {
            if (!(Heros[i] as ControlDummie) && !Heros[i].IsDead)
            {
                heroesAlive = true;
            }
        }
        for (int i = 0; i < Enemies.Count; i++)
        {
            if (!(Enemies[i] as ControlDummie) && !Enemies[i].IsDead)
            {
                enemiesAlive = true;
            }
        }
        if (heroesAlive && enemiesAlive)
        {
            yield break;
        }
        else
        {
            IsEndGame = true;
            UI0Page.Instance.IsXiLuo = false;
            // Scaled time, so the end menu appears three game seconds after the last death.
            yield return new WaitForSeconds(3f);

            ShowEndMenu();
            yield break;
        }
    }

    public virtual void ShowEndMenu()
    {
        Time.timeScale = 0f;
        EndUI.gameObject.SetActive(true);
        EndUI.transform.SetAsLastSibling();
        // When called with IsEndGame still false, the resume button and _IntContent stay visible,
        // and ResumeGame undoes the freeze.
        if (EndUI._ResumeBtn)
        {
            EndUI._ResumeBtn.gameObject.SetActive(!IsEndGame);
        }
        if (EndUI._IntContent)
        {
            EndUI._IntContent.gameObject.SetActive(!IsEndGame);
        }
    }

    public void ResumeGame()
    {
        Time.timeScale = 1f;
        EndUI.gameObject.SetActive(false);
    }
    public void RestartGame()
    {

        // Camera following is switched off while units are reset in place rather than re-created,
        // and IsEndGame stays true until the delayed call half a second later. timeScale is
        // restored first so that delay runs.
        Camera.main.GetComponent<ControlCamera>().enabled = false;
        Camera.main.GetComponent<ControlCamera>().CurHero = null;
        InitCharacters();
        Time.timeScale = 1f;
        EndUI.gameObject.SetActive(false);
        DOVirtual.DelayedCall(0.5f, () => { Camera.main.GetComponent<ControlCamera>().enabled = true; IsEndGame = false; });
    }

    private void InitEnv()
    {
        ToolExtender.MapName curMap = GlobalFunc.Instance.CurMapName;
        if (curMap == ToolExtender.MapName.TutorialStage || curMap == ToolExtender.MapName.Stage1Stage || curMap == ToolExtender.MapName.XiLuoTour)
        {
            if (GlobalFunc.Instance.IsDayTime)
            {
                Camera.main.GetUniversalAdditionalCameraData();
                Camera.main.backgroundColor = ToolExtender.Blue;
            }
            // Day uses ENV2 and night uses ENV1, both spawned at x 0.53.
            ResourcesManager.GetInstance().LoadAsset("Prefabs/Building/" + (GlobalFunc.Instance.IsDayTime ? "ENV2" : "ENV1"),
                true, new Vector3(0.53f, 0, 0), Quaternion.identity, null);
        }
    }
    protected virtual void CreateCharacters()
    {
        List<GameObject> Heroes = new(), EnemyObjs = new();

        if (GlobalFunc.Instance.Player != null)
        {
            // The player loads from the Hero folder, while allies and enemies load the Enemy
            // prefab whose name is the HeroID plus "E". Allies spawn at the player's point.
            Heroes.Add(GlobalFunc.Instance.CreateHero(GlobalFunc.Instance.Player, "Prefabs/Hero/"
                + GlobalFunc.Instance.Player.HeroID, PlayerTrans.position.XY()));
        }

        if (GlobalFunc.Instance.Allies != null)
        {
            for (int i = 0; i < GlobalFunc.Instance.Allies.Count; i++)
            {
                Heroes.Add(GlobalFunc.Instance.CreateHero(GlobalFunc.Instance.Allies[i], "Prefabs/Enemy/"
                + GlobalFunc.Instance.Allies[i].HeroID + "E", PlayerTrans.position.XY()));
            }
        }

        if (GlobalFunc.Instance.Enemies != null)
        {
            for (int i = 0; i < GlobalFunc.Instance.Enemies.Count; i++)
            {
                EnemyObjs.Add(GlobalFunc.Instance.CreateHero(GlobalFunc.Instance.Enemies[i], "Prefabs/Enemy/"
                + GlobalFunc.Instance.Enemies[i].HeroID + "E", EnemyTrans.position.XY()));
            }
        }

        heroarr = Heroes.ToArray();
        enemyarr = EnemyObjs.ToArray();

        for (int i = 0; i < heroarr.Length; i++)
        {
            // Heros[0] is the player only if the player was created and has a CtrlUnit, because
            // the input methods always act on index 0.
            heroarr[i].gameObject.tag = "Player";
        }

        for (int i = 0; i < enemyarr.Length; i++)
        {
            enemyarr[i].gameObject.tag = "Enemy";
            // The Vector2 becomes (0, -180, 0), turning enemies around the y axis to face the
            // heroes.
            enemyarr[i].transform.eulerAngles = new Vector2(0, -180);
        }

        Heros.Clear();
        Enemies.Clear();

        for (int i = 0; i < heroarr.Length; i++)
        {
            if (heroarr[i].GetComponent<CtrlUnit>())
            {
                Heros.Add(heroarr[i].GetComponent<CtrlUnit>());
            }
        }

        for (int i = 0; i < enemyarr.Length; i++)
        {
            if (enemyarr[i].GetComponent<CtrlUnit>())
            {
                Enemies.Add(enemyarr[i].GetComponent<CtrlUnit>());
            }
        }
    }
    protected virtual void InitCharacters()
    {
        // Each unit is reset to its side's spawn point; RestartGame also relies on this.
        Heros.ForEach(h => { h.RefreshSelf(PlayerTrans.position.XY()); });
        Enemies.ForEach(e => { e.RefreshSelf(EnemyTrans.position.XY()); });
    }
    public virtual void BackToPage(string pname)
    {
        Time.timeScale = 1f;

        SceneManager.LoadScene(pname);
    }

    public void HeroAttack()
    {
        // Attack is skipped while an attack is running; skill and jump below do not check this.
        if (Heros.Count > 0 && Heros[0].GetComponent<ControlHero>() && !Heros[0].GetComponent<ControlHero>().IsDead
            && !Heros[0].GetComponent<ControlHero>().IsAttacking)
        {
            Heros[0].AttackAction();
        }
    }

    public void HeroSkill()
    {
        if (Heros.Count > 0 && Heros[0].GetComponent<ControlHero>() && !Heros[0].GetComponent<ControlHero>().IsDead)
        {
            // These actions run as coroutines on this manager, so they stop if the manager is
            // disabled.
            StartCoroutine(Heros[0].SpecialAction());
        }
    }

    public void HeroJump()
    {
        if (Heros.Count > 0 && Heros[0].GetComponent<ControlHero>() && !Heros[0].GetComponent<ControlHero>().IsDead)
        {
            StartCoroutine(Heros[0].JumpAction());
        }
    }
    private IEnumerator SummonXMB()
    {
        // Integer Random.Range excludes the max, so the first wait is 1 second and later waits are
        // 3, 4 or 5 seconds.
        yield return new WaitForSeconds(Random.Range(1, 2));
        while (true)
        {
            SummonXMBProcess();
            yield return new WaitForSeconds(Random.Range(3, 6));
        }
    }

    public void SummonXMBProcess()
    {
        // Only one XMB is summoned at a time; nothing is added while XMBList holds any entry or no
        // live enemy is found.
        if (XMBList.Count == 0 && GetAliveEnemy() is CtrlUnit alive && alive)
        {
            Vector3 pos = GetXInsideWall(new Vector3(alive.transform.position.x, XMBTrans.position.y, 0));
            XMBList.Add(PoolManager.PoolsArray["_Buildings"].BirthGameObject("XMB", pos, Quaternion.identity).GetComponent<ControlXMB>());
        }
    }

    private IEnumerator RandomCoin()
    {
        while (true)
        {
            yield return new WaitForSeconds(Random.Range(1f, 3f));
            if (GetAliveEnemy() is CtrlUnit first && first)
            {
                PoolManager.PoolsArray["_Items"].BirthGameObject("Coin", first.transform.position.XY() + Vector2.up * 8f + Vector2.right * Random.Range(2, 4), Quaternion.identity);
            }
            // The bound is redrawn from 6 to 8 at each check, so a burst stops after 6 to 8 tries.
            // Each coin is placed 8 units above a live enemy with a random x offset of -6 to 5.
            for (int i = 0; i < Random.Range(6, 9); i++)
            {
                yield return new WaitForSeconds(Random.Range(0f, 0.2f));
                if (GetAliveEnemy() is CtrlUnit alive && alive)
                {
                    PoolManager.PoolsArray["_Items"].BirthGameObject("Coin", alive.transform.position.XY() + Vector2.up * 8f + Vector2.right * Random.Range(-6, 6), Quaternion.identity);
                }
            }
        }
    }

    private CtrlUnit GetAliveEnemy()
    {
        if (Enemies.Count > 0)
        {
            // Only three random picks are tried, so null can come back even when some enemy is
            // alive.
            for (int i = 0; i < 3; i++)
            {
                CtrlUnit randomEnemy = Enemies[Random.Range(0, Enemies.Count)];
                if (!randomEnemy.IsDead)
                {
                    return randomEnemy;
                }
            }
        }
        return null;
    }

    public Vector3 GetXInsideWall(Vector3 pos)
    {
        // Example: with Walls[0] at x -10, x -13 (at or below -12) becomes -8, while x -11 is
        // returned unchanged. Walls[1] is handled the same way mirrored.
        if (pos.x <= Walls[0].transform.position.x - 2f) { return new Vector3(Walls[0].transform.position.x + 2f, pos.y, pos.z); }
        if (pos.x >= Walls[1].transform.position.x + 2f) { return new Vector3(Walls[1].transform.position.x - 2f, pos.y, pos.z); }
        return pos;
    }

    private void OnDisable()
    {
        // This also kills RestartGame's pending delayed call if the object is disabled within half
        // a second.
        DOTween.KillAll(false);
    }
}
