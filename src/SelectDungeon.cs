/*
 * Drives the dungeon selection screen in two steps: a quest view where each QuestSlot picks a map,
 * then a card view where heroes are chosen as player or allies before a scene loads. Start keeps
 * cloned heroes and unlocks quests from the saved maps. Each quest action sets the map and
 * required hero, calls OnContinue to switch views, and builds the cards. On the card view,
 * OnContinue writes the player, allies and day setting to GlobalFunc and loads the battle or
 * dungeon scene, while OnBack steps back or leaves to the start scene.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Kernal;
using UnityEngine.Events;
using System.Linq;

public class SelectDungeon : MonoBehaviour
{
    [SerializeField] GameObject _QuestView;
    [SerializeField] GameObject _CardView;
    [SerializeField] GameObject _NextBtn;
    [SerializeField] Transform _CardContent;
    [SerializeField] Toggle _DayToggle;
    [SerializeField] GameObject TipGo;

    List<HeroData> _CurAllHeroes = new();
    List<HeroData> _SelectedHero = new();
    List<ToolExtender.MapName> _CurAllMaps = new();
    /// <summary>
    /// The hero that must take part in the chosen map; None means no requirement.
    /// </summary>
    ToolExtender.HeroName _PreRequireHero = ToolExtender.HeroName.LiuZi;
    public List<QuestSlot> QuestSlots = new();
    List<CardView> _CViews = new();
    
    private void Awake()
    {
        // Each quest first resets the chosen allies, then OnContinue either opens the card view or
        // shows a tip. Cards are built only when none exist, and OnBack empties _CViews, so they
        // are rebuilt on each visit.
        QuestSlots[0].QuestACT = () =>
        {
            GlobalFunc.Instance.CurMapName = ToolExtender.MapName.WormHole;
            _PreRequireHero = ToolExtender.HeroName.LiuZi;
            _SelectedHero.Clear();
            OnContinue();
            // Unlike the other quests, cards are built here only if the card view actually opened,
            // which happens once LiuZi is found.
            if (_CViews.Count < 1 && _CardView.activeSelf)
            {
                StartCoroutine(InitCards());
            }
            

        };
        QuestSlots[1].QuestACT = () =>
        {
            GlobalFunc.Instance.CurMapName = ToolExtender.MapName.InfinityHole;
            _PreRequireHero = ToolExtender.HeroName.None;
            _SelectedHero.Clear();
            OnContinue();
            if (_CViews.Count < 1)
            {
                StartCoroutine(InitCards());
            }
        };
        QuestSlots[2].QuestACT = () =>
        {
            GlobalFunc.Instance.CurMapName = ToolExtender.MapName.XiLuoTour;
            _PreRequireHero = ToolExtender.HeroName.None;
            _SelectedHero.Clear();
            OnContinue();
            if (_CViews.Count < 1)
            {
                StartCoroutine(InitCards());
            }
        };
    }

    // Start is called before the first frame update
    void Start()
    {
        List<HeroData> tlist = new();
        List<HeroData> plist = GlobalFunc.Instance.ReadAllHeros();

        for (int i = 0; i < plist.Count; i++)
        {
            tlist.Add(plist[i].Clone());
        }
        _CurAllHeroes = tlist;
        StartCoroutine(InitMaps());
    }
    
    public void OnContinue()
    {
        if (_CardView.activeSelf)
        {
            if(GlobalFunc.Instance.Player != null)
            {
                // Allies becomes the same list object as _SelectedHero, so later changes to
                // _SelectedHero show through it.
                GlobalFunc.Instance.Allies = _SelectedHero;
                GlobalFunc.Instance.IsDayTime = _DayToggle.isOn;

                if (GlobalFunc.Instance.CurMapName == ToolExtender.MapName.XiLuoTour)
                {
                    RandomEnemies();
                    SceneManager.LoadScene("XILUOBATTLE");
                }
                else
                {
                    SceneManager.LoadScene("DUNGEON");
                }
            }
            else
            {
                TipGo.GetComponent<TextMeshProUGUI>().text = "你没有选择玩家";
                TipGo.SetActive(true);
            }
        }
        else
        {
            if (_PreRequireHero == ToolExtender.HeroName.None)
            {
                ToggleCardV();
            }
            else
            {
                // Entering the card view requires the prerequisite hero among the owned heroes;
                // otherwise a tip is shown and the view stays.
                for (int i = 0; i < _CurAllHeroes.Count; i++)
                {
                    if (_CurAllHeroes[i].HeroID == _PreRequireHero)
                    {
                        ToggleCardV();
                        return;
                    }
                }
                TipGo.GetComponent<TextMeshProUGUI>().text = "缺少本副本必要英雄卡";
                TipGo.SetActive(true);
            }
        }
    }
    void ToggleCardV() 
    {
        _CardView.SetActive(true);
        _QuestView.SetActive(false);
        _NextBtn.SetActive(true);
    }
    /// <summary>
    /// From the card view this destroys the cards and shows the quest view again; from the quest
    /// view it leaves for StartScene.
    /// </summary>
    public void OnBack()
    {
        if (_CardView.activeSelf)
        {
            RemoveAllCards();
            _CardView.SetActive(false);
            _QuestView.SetActive(true);
            _NextBtn.SetActive(false);
        }
        else
        {
            SceneManager.LoadScene("StartScene");
        }
    }
    IEnumerator InitMaps()
    {
        _CurAllMaps = GlobalFunc.Instance.ReadAllMaps();

        // Only the InfinityHole quest is unlocked here, and it shows the player's InfinityRecord.
        if (_CurAllMaps.Contains(ToolExtender.MapName.InfinityHole))
        {
            QuestSlots[1].IsAct = true;
            QuestSlots[1].SetText(GlobalFunc.Instance.CurPlayer.InfinityRecord);
        }
        yield break;
    }
    void RemoveAllCards()
    {
        if (_CViews != null)
        {
            for (int i = 0; i < _CViews.Count; i++)
            {
                Destroy(_CViews[i].gameObject);
            }
            _CViews.Clear();
        }
    }
    /// <summary>
    /// Spawns one card per hero and waits for the end of the frame between cards, so the cards
    /// appear over several frames.
    /// </summary>
    IEnumerator InitCards()
    {
        if (_CurAllHeroes != null)
        {
            for (int i = 0; i < _CurAllHeroes.Count; i++)
            {
                CardView cv = ResourcesManager.GetInstance().LoadAsset("UIPrefabs/CardSlot",true,_CardContent).GetComponent<CardView>();
                cv.InitCard(_CurAllHeroes[i]);

                //必要英雄卡初始化为玩家
                if (_CurAllHeroes[i].HeroID == _PreRequireHero)
                {
                    // The required hero is fixed as Player, cannot be clicked, and is moved to the
                    // front of the card list.
                    cv.IsTouch = false;
                    cv.SetStatus(ToolExtender.ChooseStatus.Player);
                    cv.transform.SetAsFirstSibling();
                    GlobalFunc.Instance.Player = _CurAllHeroes[i];
                }
                else
                {
                    cv.IsTouch = true;
                    // Copies i so each click handler keeps its own hero index.
                    int index = i;
                    switch (GlobalFunc.Instance.CurMapName)
                    {
                        // On WormHole, clicks only toggle a card between Off and Ally, capped by
                        // ToggleSelect.
                        case ToolExtender.MapName.WormHole:
                            cv.GetComponent<Button>().onClick.AddListener(() =>
                            {
                                bool t = ToggleSelect(_CurAllHeroes[index]);
                                cv.SetStatus(t ? ToolExtender.ChooseStatus.Ally : ToolExtender.ChooseStatus.Off);
                            });
                            break;
                        case ToolExtender.MapName.InfinityHole:
                        case ToolExtender.MapName.XiLuoTour:
                            // On the other maps the first card starts as Player, and clicks cycle
                            // its status through the three-state ToggleSelect.
                            if (i == 0) 
                            {
                                cv.SetStatus(ToolExtender.ChooseStatus.Player);
                                GlobalFunc.Instance.Player = _CurAllHeroes[i];
                            }
                            cv.GetComponent<Button>().onClick.AddListener(() =>
                            {
                                ToolExtender.ChooseStatus t = ToggleSelect(_CurAllHeroes[index],cv.CurStatus);
                                cv.SetStatus(t);
                            });
                            break;
                    }
                }
                _CViews.Add(cv);
                yield return new WaitForEndOfFrame();
            }
        }
    }
    /// <summary>
    /// Adds or removes an ally. A third ally is refused with a tip and a false result, so with two
    /// already selected, a new hero stays Off.
    /// </summary>
    bool ToggleSelect(HeroData hd)
    {
        if (_SelectedHero.Contains(hd))
        {
            _SelectedHero.Remove(hd);
            return false;
        }
        else
        {
            if (_SelectedHero.Count >= 2)
            {
                TipGo.GetComponent<TextMeshProUGUI>().text = "本副本队友上限为2人";
                TipGo.SetActive(true);
                return false;
            }
            _SelectedHero.Add(hd);
            return true;
        }
    }
    /// <summary>
    /// Cycles a card from Off to Ally to Player and back to Off. Becoming Player removes the hero
    /// from the allies and turns any other Player card Off; leaving Player clears
    /// GlobalFunc.Player.
    /// </summary>
    ToolExtender.ChooseStatus ToggleSelect(HeroData hd, ToolExtender.ChooseStatus sta)
    {
        if (sta == ToolExtender.ChooseStatus.Off)
        {
            _SelectedHero.Add(hd);

            return ToolExtender.ChooseStatus.Ally;

        }
        else if (sta == ToolExtender.ChooseStatus.Ally)
        {
            _SelectedHero.Remove(hd);
            GlobalFunc.Instance.Player = hd;
            for (int i = 0; i < _CViews.Count; i++)
            {
                if (_CViews[i].CurHD != hd && _CViews[i].CurStatus == ToolExtender.ChooseStatus.Player)
                {
                    _CViews[i].SetStatus(ToolExtender.ChooseStatus.Off);
                }
            }
            return ToolExtender.ChooseStatus.Player;
        }
        else
        {
            GlobalFunc.Instance.Player = null;
            return ToolExtender.ChooseStatus.Off;
        }

    }
    void RandomEnemies()
    {
        // The enemy level is the highest of the player and allies; for example, player 3 with
        // allies 4 and 2 gives 4.
        int lvl = GlobalFunc.Instance.Player.Level;
        if (GlobalFunc.Instance.Allies.Count > 0)
        {
            lvl = Mathf.Max(lvl, GlobalFunc.Instance.Allies.Max(t => t.Level));
        }
        //决定敌方数量相同(除boss外) 等级略高或相同
        GlobalFunc.Instance.Enemies = ToolExtender.RandomEnemy(GlobalFunc.Instance.Allies.Count, lvl);
        // One more enemy at level + 5 is added, so level 4 gives 9 and two allies face three
        // enemies.
        GlobalFunc.Instance.Enemies.AddRange(ToolExtender.RandomEnemy(1, lvl + 5, 1));
    }
}
