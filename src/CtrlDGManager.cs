/*
 * Runs a dungeon scene as a CtrlGameManager. Start spawns the player's hero, the allies and a
 * guide NPC, tints the map, and builds the enemy groups for the current map as one list per tier.
 * SummonNewEnemies spawns the group at index _CurTier, and the summon coroutine increments
 * _CurTier after spawning it, so _CurTier counts tiers summoned. EndGame chooses between a loss,
 * the next tier through ControlMap, and a full clear. CalResult turns cleared tiers into exp and
 * coin, adds collected equipment, and saves once, guarded by IsEndGame.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CtrlDGManager : CtrlGameManager
{
    public GameObject CurNPC;
    public Transform HomeBirth;
    public ResultPop _ResultPage;

    private List<EquipData> _EquipsGot = new List<EquipData>();
    
    private List<List<HeroData>> DungeonEnemies;
    private int _CurTier;
    private bool _IsBattle;
    private int clearedTiers;
    private int resultExp;
    private int resultCoin;
    private bool isRefreshing;

    public List<SpriteRenderer> BGs = new List<SpriteRenderer>();
    public List<ParticleSystem> FXs = new List<ParticleSystem>();
    
    public bool IsBattle
    {
        get => _IsBattle;
        set => _IsBattle = value;
    }

    public List<EquipData> EquipsGot
    {
        get => _EquipsGot;
        set => _EquipsGot = value;
    }

    public override void Start()
    {
        base.Start();
        
        // CreateCharacters must come before InitDungeonEnemies, because InfinityHole sizes its
        // first group from Heros.Count.
        CreateCharacters();

        InitCharacters();

        InitMap();

        InitDungeonEnemies();
        
        StartCoroutine(ScenarioPlay());
    }

    protected override void CreateCharacters()
    {
        // The NPC stands one unit right of HomeBirth, turned 180 degrees about Y.
        CurNPC = GlobalFunc.Instance.CreateHero(GlobalFunc.Instance.Player,"Prefabs/NPC/CaiDaoNiuD1",HomeBirth.position.XY()+Vector2.right*1);
        CurNPC.transform.rotation = Quaternion.Euler(new Vector3(0,-180,0));
        List<GameObject> tempH = new List<GameObject>();
        List<GameObject> tempE = new List<GameObject>();

       tempH.Add(GlobalFunc.Instance.CreateHero(GlobalFunc.Instance.Player,"Prefabs/Hero/"+GlobalFunc.Instance.Player.HeroID.ToString(),HomeBirth.position.XY()));
       if (GlobalFunc.Instance.Allies != null)
       {
           for (int i = 0; i < GlobalFunc.Instance.Allies.Count; i++)
           {
               // Allies are built from enemy prefabs, named by HeroID plus "E", but they are
               // tagged Player below.
               tempH.Add(GlobalFunc.Instance.CreateHero(GlobalFunc.Instance.Allies[i],"Prefabs/Enemy/"+GlobalFunc.Instance.Allies[i].HeroID+"E",HomeBirth.position.XY()));
           }
       }
       
       heroarr = tempH.ToArray();
       // tempE stays empty, so the scene starts with no enemies; every tier's enemies come from
       // ProcessEnemiesSummon.
       enemyarr = tempE.ToArray();

       for (int i = 0; i < heroarr.Length; i++)
       {
           heroarr[i].gameObject.tag="Player";
       }

       for (int i = 0; i < enemyarr.Length; i++)
       {
           enemyarr[i].gameObject.tag = "Enemy";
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

    protected override void InitCharacters()
    {
        
        Heros.ForEach(h =>
        {
            h.RefreshSelf(HomeBirth.position.XY());
        });
    }

    private IEnumerator ScenarioPlay()
    {
        yield return new WaitForEndOfFrame();

        ControlCamera.Instance.Size = 3f;
        yield return new WaitForSeconds(1f);

        var bubble = PoolManager.PoolsArray["_Items"].BirthGameObject("ChatBubble", transform.position,Quaternion.identity).GetComponent<ChatBubble>();
        bubble.InitMessage(CurNPC.transform,"这会通向哪里?");
    }

    private void InitDungeonEnemies()
    {
        DungeonEnemies = new List<List<HeroData>>();
        switch (GlobalFunc.Instance.CurMapName)
        {
            case ToolExtender.MapName.WormHole:
                // WormHole builds one list per configured tier, each enemy a new HeroData set to
                // that tier's TierLevel.
                foreach (var tr in SingleScriptableObject<SODataBase>.Instance.Dungeon1.DungeonTiers)
                {
                    List<HeroData> hdtemp = new List<HeroData>();
                    foreach (var hp in tr.TierEnemies)
                    {
                        var hd = new HeroData(hp);
                        hd.SetLevel(tr.TierLevel);
                        hdtemp.Add(hd);
                    }
                    DungeonEnemies.Add(hdtemp);
                }

                break;
            case ToolExtender.MapName.InfinityHole:
                // InfinityHole starts with one group, built from Random.Range(1, Heros.Count+2)
                // and _CurTier+1. With two heros the first value is 1 to 3, and the second is 1 at
                // start. Grocery and Factory leave the list empty.
                DungeonEnemies.Add(ToolExtender.RandomEnemy(Random.Range(1,Heros.Count+2),_CurTier+1));
                break;
            case ToolExtender.MapName.Grocery:
                
                break;
            case ToolExtender.MapName.Factory:
                
                break;
        }
        
        
    }

    private void RefreshMap(Color32 c)
    {
        // Further calls do nothing until the first background tween finishes after 3 seconds and
        // clears isRefreshing. Particle colours change at once.
        if (!isRefreshing)
        {
            isRefreshing = true;
            BGs.ForEach(pic=>
            {
                pic.DOColor(c, 3).OnComplete(() =>
                {isRefreshing = false;});
            });

            FXs.ForEach(f =>
            {
                var tempMain = f.main;
                // Particles start on a random colour between TransBlack and the new tint.
                tempMain.startColor = new ParticleSystem.MinMaxGradient(ToolExtender.TransBlack, c)
                {
                    mode = ParticleSystemGradientMode.TwoColors
                };
            });
            
            
        }
        
    }

    private void InitMap()
    {
        switch (GlobalFunc.Instance.CurMapName)
        {
            case ToolExtender.MapName.Grocery:
                break;
            case ToolExtender.MapName.Factory:
                break;
            case ToolExtender.MapName.WormHole:
                break;
            case ToolExtender.MapName.InfinityHole:
                // Only InfinityHole retints, with a random DGColors entry. ProcessGameEnd calls
                // this again before each of its next tiers.
                RefreshMap(ToolExtender.DGColors[Random.Range(0, ToolExtender.DGColors.Count)]);
                break;
        }
        
    }

    private bool HasNextTier()
    {
        switch (GlobalFunc.Instance.CurMapName)
        {
            case ToolExtender.MapName.WormHole:
                // _CurTier counts summoned tiers, so with three tiers WormHole ends after the
                // third summon.
                if (_CurTier >= DungeonEnemies.Count)
                {
                    return false;
                }
                break;
            case ToolExtender.MapName.InfinityHole:
                return true;
        }


        return true;
    }

    public void ContinueDungeon()
    {
        ControlMap.Instance.NextTier();
    }

    public void SummonNewEnemies(Transform t)
    {
        switch (GlobalFunc.Instance.CurMapName)
        {
            case ToolExtender.MapName.WormHole:
                if (_CurTier < DungeonEnemies.Count)
                {
                    // IsBattle is set only when a tier is actually summoned.
                    IsBattle = true;

                    StartCoroutine(ProcessEnemiesSummon(DungeonEnemies[_CurTier], t));
                }
                break;
            case ToolExtender.MapName.InfinityHole:
                
                // Each call appends a new group but summons the one at _CurTier, and index 0
                // already came from InitDungeonEnemies. The first call makes Count 2 and summons
                // index 0, after which _CurTier becomes 1. The second call makes Count 3 and
                // summons index 1.
                DungeonEnemies.Add(ToolExtender.RandomEnemy(Random.Range(1,Heros.Count+3),_CurTier*2+Random.Range(1,10)));

                if (_CurTier >= DungeonEnemies.Count)
                {
                    for (int i = 0; i < DungeonEnemies[_CurTier].Count; i++)
                    {
                        DungeonEnemies[_CurTier][i].Equips = Heros[0].CurHeroData.Equips;
                    }
                }
                IsBattle = true;

                StartCoroutine(ProcessEnemiesSummon(DungeonEnemies[_CurTier], t));
                break;

        }

    }
    
    private IEnumerator ProcessEnemiesSummon(List<HeroData> hds,Transform rpoint)
    {

        yield return new WaitForEndOfFrame();


        List<GameObject> _enemies = new List<GameObject>();

        for (int i = 0; i < hds.Count; i++)
        {
            _enemies.Add(GlobalFunc.Instance.CreateHero(hds[i],"Prefabs/Enemy/"+hds[i].HeroID+"E",rpoint.position.XY()));
            // A frame passes between enemy creations, which spreads the spawning across frames.
            yield return new WaitForEndOfFrame();
        }

        enemyarr = _enemies.ToArray();

      
        for (int i = 0; i < enemyarr.Length; i++)
        {
            enemyarr[i].gameObject.tag = "Enemy";
            enemyarr[i].transform.eulerAngles = new Vector2(0, -180);
        }

        // Enemies is replaced, not extended, so later win checks see only the newest tier.
        Enemies.Clear();
        
        // Every enemy gets the highest Money among the heros.
        int _Max = Heros.Max(h => h.Money);

        for (int i = 0; i < enemyarr.Length; i++)
        {
            if (enemyarr[i].GetComponent<CtrlUnit>())
            {
                enemyarr[i].GetComponent<CtrlUnit>().Money = _Max;
                Enemies.Add(enemyarr[i].GetComponent<CtrlUnit>());
            }
        }

        // Incremented only after the whole tier exists.
        _CurTier++;
    }

    public override void EndGame(CtrlUnit curu)
    {
        // curu is not used; the outcome comes from scanning all heros and enemies.
        StartCoroutine(ProcessGameEnd());
    }

    private void RefreshResPage(bool isClear = false)
    {

        // Tiers cleared are one less than tiers summoned. With _CurTier 4, clearedTiers is 3,
        // exp (50+15)*3 = 195 and coin (150+150)*3 = 900, doubled on a clear.
        clearedTiers = Mathf.Max(0,_CurTier - 1);
        resultExp = (50 + clearedTiers * 5) * clearedTiers;
        resultCoin = (150 + clearedTiers * 50) * clearedTiers;

        resultExp = isClear ? resultExp * 2 : resultExp;
        resultCoin = isClear ? resultCoin * 2 : resultCoin;

        _ResultPage.SetText(_CurTier, resultExp, resultCoin);
    }

    private void CalResult(bool isClear)
    {
        
        
      
        // Collected equipment goes into the reloaded CurPlayer whether or not IsEndGame is already
        // set.
        if (EquipsGot.Count>0)
        {
            GlobalFunc.Instance.ReadAllHeros();
            GlobalFunc.Instance.CurPlayer.Equips.AddRange(EquipsGot);
        }

        // ProcessGameEnd sets IsEndGame right after its CalResult call, so the result text, map
        // unlock and save happen once per run.
        if (!IsEndGame)
        {
            RefreshResPage(isClear);

            // A WormHole clear unlocks InfinityHole, which is added only if it is not already
            // present.
            if (GlobalFunc.Instance.CurMapName == ToolExtender.MapName.WormHole&&isClear&& !GlobalFunc.Instance.CurPlayer.Maps.Contains(ToolExtender.MapName.InfinityHole))
            {
                GlobalFunc.Instance.CurPlayer.Maps.Add(ToolExtender.MapName.InfinityHole);
            }
            
            // The player joins the ally list so SaveGameResult gets everyone; InfinityHole also
            // passes clearedTiers, other maps -1.
            GlobalFunc.Instance.Allies.Add(GlobalFunc.Instance.Player);
            GlobalFunc.Instance.SaveGameResult(GlobalFunc.Instance.Allies,resultExp,resultCoin,GlobalFunc.Instance.CurMapName==ToolExtender.MapName.InfinityHole?clearedTiers:-1);
        }
    }
    private IEnumerator ProcessGameEnd()
    {

        // The player's hero dying ends the run without the clear bonus.
        bool _IsHeroAlive = true;

        for (int i = 0; i < Heros.Count; i++)
        {
            // Only ControlHero units are checked; other CtrlUnit types dying do not end the run.
            if (Heros[i] as ControlHero&&Heros[i].IsDead)
            {
                _IsHeroAlive = false;
                break;
            }
        }

        if (!_IsHeroAlive)
        {
            CalResult(false);
            IsEndGame = true;
            yield return new WaitForSeconds(3f); 
            ShowEndMenu();
            yield break;
            
        }

        // Checks up to twice, 3 seconds apart. If enemies are still alive after both checks, the
        // coroutine ends without result until another EndGame call.
        for (int i = 0; i < 2; i++)
        {
            if (!CheckEnemyAlive())
            {
                if (HasNextTier())
                {
                    if (GlobalFunc.Instance.CurMapName == ToolExtender.MapName.InfinityHole)
                    {
                        InitMap();
                    }
                    ContinueDungeon();
                }
                else
                {
                    CalResult(true);
                    IsEndGame = true;
                    yield return new WaitForSeconds(3f); 
                    ShowEndMenu();
                }
                
                yield break;
            }
            
            yield return new WaitForSeconds(3f);
        }
    }

    private bool CheckEnemyAlive()
    {
        for (int i = 0; i < Enemies.Count; i++)
        {
            // ControlDummie units never count as alive, and an empty list means every enemy is
            // down.
            if (!(Enemies[i] as ControlDummie)&&!Enemies[i].IsDead)
            {
                return true;
            }
        }

        return false;
    }

    public void RemoveUnit(CtrlUnit cu)
    {
        this.Enemies.Remove(cu);
    }
    #region 菜单
    public override void BackToPage(string pname)
    {
        // timeScale is restored to 1 because it carries over into the loaded scene.
        Time.timeScale = 1f;
        // Leaving early records the run as not cleared.
        CalResult(false);
        SceneManager.LoadScene(pname);
    }

    /// <summary>
    /// As the pause menu the result page shows the run so far; at the end it keeps what CalResult wrote.
    /// </summary>
    public override void ShowEndMenu()
    {
        base.ShowEndMenu();
        if (!IsEndGame)
        {
            RefreshResPage();
        }
    }

    #endregion


}
