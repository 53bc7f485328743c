/*
 * Runs a 90-second team battle. Start builds the characters, copies hero equipment onto the
 * matching enemies, then uses coroutines to spawn intent UI and shooter NPCs. EndGame has two
 * roles: while the match runs it respawns a dead unit after 3 s, and once IsEndGame is set it
 * shows the result by comparing HeroCount with EnemyCount. The count setters also refresh their UI
 * text, so counts should change only through the properties.
 */
using Kernal;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CtrlXiLuoBattleManager : CtrlGameManager
{
    private float _GameTimer;
    private int _HeroCount;
    private int _EnemyCount;
    public int HeroCount { get => _HeroCount; set { _HeroCount = value; _HeroCText.text = _HeroCount.ToString(); } }
    public int EnemyCount { get => _EnemyCount; set { _EnemyCount = value; _EnemyCText.text = _EnemyCount.ToString(); } }
    [SerializeField]
    private TextMeshProUGUI _HeroCText, _EnemyCText;
    [SerializeField]
    private Transform _IntentContent, _ResContent;
    [SerializeField]
    private TextMeshProUGUI _WinnerText;
    [SerializeField]
    private Transform XLBirthPoint;
    [SerializeField]
    private TextMeshProUGUI TimeText;
    /// <summary>
    /// PostInitProperties reads the Heros and Enemies lists, so it runs after character creation.
    /// The coroutines wait a frame before building UI and spawning shooters.
    /// </summary>
    public override void Start()
    {
        base.Start();

        CreateCharacters();
        InitCharacters();
        PostInitProperties();
        StartCoroutine(InitIntents());
        StartCoroutine(InitShooters());
    }

    private void Update()
    {
        _GameTimer += Time.deltaTime;
        // IsEndGame is set before EndGame is called, so EndGame takes the result branch instead of
        // respawning.
        if (_GameTimer >= 90f)
        {
            if (!IsEndGame)
            {
                IsEndGame = true;
                EndGame(Heros[0]);
            }
        }
        else
        {
            // Shows the remaining time, e.g. 59.5 s after 30.5 s have passed.
            TimeText.text = ToolExtender.FloatForTime(90 - _GameTimer);
        }
    }

    IEnumerator InitShooters()
    {
        yield return new WaitForEndOfFrame();
        // At least six shooters, two per hero: 4 heroes give 8.
        int num = Mathf.Max(6, Heros.Count * 2);
        for (int i = 0; i < num; i++)
        {
            // Each shooter appears within 0.5 vertically and 9 horizontally of the birth point;
            // one is spawned per frame.
            ResourcesManager.GetInstance().LoadAsset("Prefabs/NPC/XLShooter", true, XLBirthPoint.position + Random.Range(-0.5f, 0.5f) * Vector3.up + Vector3.right * Random.Range(-9f, 9f), Quaternion.identity, null);
            yield return new WaitForEndOfFrame();
        }
    }

    IEnumerator InitIntents()
    {
        yield return new WaitForEndOfFrame();
        for (int i = 0; i < Heros.Count; i++)
        {
            // Only entries in Heros that are ControlEnemy get an intent row.
            if (Heros[i] as ControlEnemy)
            {
                IntentItem intItem = ResourcesManager.GetInstance().LoadAsset("Prefabs/UI/IntItem", true, _IntentContent.position, Quaternion.identity, null).GetComponent<IntentItem>();
                intItem.transform.SetParent(_IntentContent.transform, false);
                intItem._NameText.text = Heros[i].CurHeroData.HeroName;
                intItem.SetIntentChange(Heros[i]);
            }
        }
    }

    //初始设置若干属性
    private void PostInitProperties()
    {
        for (int i = 0; i < Enemies.Count; i++)
        {
            var curE = Enemies[i] as ControlEnemy;
            if (curE)
            {
                // The tree variable is set only on ControlEnemy entries whose Tree is non-null.
                curE.Tree?.SetVariableValue("XLIntense", Enemies[i]._curHeroType.GetRecInt());
            }
            if (i < Heros.Count)
            {
                // Enemy i is handed hero i's equipment list object itself, not a copy, and then
                // reapplies it. Enemies beyond the hero count keep their own gear.
                Enemies[i].CurHeroData.Equips = Heros[i].CurHeroData.Equips;
                Enemies[i].ProcessEquips();
            }
        }
    }
    public override void EndGame(CtrlUnit curu)
    {
        if (!IsEndGame)
        {
            // While the match is live, a call here counts as a death to be respawned.
            StartCoroutine(Reborn(curu));
        }
        else
        {
            StartCoroutine(EndGameProcess());
        }
    }

    IEnumerator Reborn(CtrlUnit curu)
    {
        yield return new WaitForSeconds(3f);
        // Checked again after the delay, because the match may have ended during it.
        if (!IsEndGame)
        {
            if (curu.IsDead)
            {
                // Respawns at the spawn point of the unit's own side, chosen by tag; the camera
                // follows again only for heroes.
                curu.RefreshSelf(curu.CompareTag("Player") ? PlayerTrans.position : EnemyTrans.position);
                if (curu as ControlHero)
                {
                    yield return new WaitForSeconds(0.5f);
                    Camera.main.GetComponent<ControlCamera>().SetTarget(curu);
                }
            }
        }
    }

    IEnumerator EndGameProcess()
    {
        yield return new WaitForEndOfFrame();
        ControlCamera.Instance.Size = 3f;
        yield return new WaitForSeconds(1.5f);
        // Victory when heroes lead, defeat when they trail, draw when the counts are equal.
        var resText = HeroCount > EnemyCount ? "胜利" : "失败";
        resText = HeroCount == EnemyCount ? "平局" : resText;
        ToolExtender.AddFloatText(Heros[0], resText);
        _ResContent.gameObject.SetActive(true);
        // E.g. 5 to 3 shows own side (5); a tie shows draw with the shared count.
        _WinnerText.text = HeroCount > EnemyCount ? "本方(" + HeroCount.ToString() + ")" : "敌方(" + EnemyCount.ToString() + ")";
        _WinnerText.text = HeroCount == EnemyCount ? "平局(" + HeroCount.ToString() + ")" : _WinnerText.text;
        yield return new WaitForSeconds(1f);
        ShowEndMenu();
    }
}
