/*
 * Holds the session-wide game state: the current save (CurPlayer), the player's hero, allies,
 * enemies, the map and the day flag. It persists that state through QuickSave under the "Player"
 * root and the "Info" key. The static constructor creates the singleton by attaching itself to a
 * tagged scene object, so the first static access must come after that object exists. InitGame
 * either loads the existing save or writes a fresh starter profile. The other methods read
 * CurPlayer, change it, and rewrite the same key.
 */
using CI.QuickSave;
using CI.QuickSave.Core.Storage;
using System;
using System.Collections.Generic;
using static ToolExtender;
using UnityEngine;

public class GlobalFunc : MonoBehaviour
{

    public static GlobalFunc Instance;
    private PlayerData _CurPlayer;
    private HeroData _Player;
    private List<HeroData> _Allies = new List<HeroData>();
    private List<HeroData> _Enemies = new List<HeroData>();
    private MapName _CurMapName;
	private bool _IsDayTime;
    public HeroData Player
    {
        get => _Player;

        set => _Player = value;
    }

    public List<HeroData> Allies
    {
        get => _Allies;

        set => _Allies = value;
    }

    public List<HeroData> Enemies
    {
        get => _Enemies;

        set => _Enemies = value;
    }

    public MapName CurMapName
    {
        get => _CurMapName;

        set => _CurMapName = value;
    }

    public PlayerData CurPlayer
    {
        get => _CurPlayer;

        set => _CurPlayer = value;
    }

	public bool IsDayTime {
		get => _IsDayTime;
		set => _IsDayTime = value;
	}
    #region LoadMyself    
    /// <summary>
    /// Runs on the first access to any static member. FindGameObjectWithTag must find the
    /// "GlobalFunc"-tagged object at that moment. DontDestroyOnLoad keeps it, and so Instance,
    /// alive across scene loads.
    /// </summary>
    static GlobalFunc()  
    {
		GameObject go = GameObject.FindGameObjectWithTag("GlobalFunc");
        DontDestroyOnLoad(go);
        Instance = go.AddComponent<GlobalFunc>();
    }
    #endregion

 
    internal void InitGame()
	{
		// A save whose DataVer differs from ToolExtender.Version is discarded and replaced, so
		// bumping Version resets every player's progress.
		if (FileAccess.Exists("Player", false))
		{
			QuickSaveReader.Create("Player").Read<PlayerData>("Info", r => { CurPlayer = r; });
			if (CurPlayer == null || CurPlayer.DataVer != ToolExtender.Version)
			{
				FileAccess.Delete("Player", false);
				InitSave();
			}
		}
		else
		{
			InitSave();
		}

	}
    
    /// <summary>
    /// Overwrites "Info" with a new starter profile and commits it immediately.
    /// </summary>
    void InitSave()
    {
        QuickSaveWriter writer = QuickSaveWriter.Create("Player");
        CurPlayer = InitPlayer();
        writer.Write("Info", CurPlayer);
        writer.Commit();
    }

    /// <summary>
    /// Starter profile: 3000 coins, the listed heroes from the database at level 10, three unlocked
    /// maps, one equip, an empty inventory, an InfinityRecord of 0 and an unredeemed code flag.
    /// </summary>
    PlayerData InitPlayer()
    {
        List<HeroName> _StarterHeroes = new List<HeroName>
        {
            HeroName.LengZi,
			HeroName.LiuZi,
			HeroName.PangGe,
			HeroName.CaiDaoNiu,
			HeroName.LongGe,
			HeroName.TieDan,



		};

		List<HeroData> _Heros = new List<HeroData>();
        List<ItemData> _Inventory = new List<ItemData>();
        List<EquipData> _Equips = new List<EquipData>
        {
            new EquipData(EquipName.NaiZou, Rarity.Lengend,11.45f,0)
        };
        List<ToolExtender.MapName> _Maps = new List<ToolExtender.MapName>();
        for (int j = 0; j < SODataBase.Instance.AllHeroList.Count; j++)
        {
            // Heroes appear in AllHeroList order, not _StarterHeroes order; a listed name absent
            // from the database is skipped silently.
            if (_StarterHeroes.Contains(SODataBase.Instance.AllHeroList[j].HeroID))
            {
				_Heros.Add(new HeroData(SODataBase.Instance.AllHeroList[j]));
            }
        }
		_Maps.Add(MapName.WormHole);
		_Maps.Add(MapName.InfinityHole);
        _Maps.Add(MapName.XiLuoTour);
		for (int j = 0; j < _Heros.Count; j++)
		{
			_Heros[j].SetLevel(10);
		}
		return new PlayerData(ToolExtender.Version,3000, _Heros, _Inventory, _Maps, 0, false, _Equips);

    }
    #region ContainsData
    /// <summary>
    /// Matches by HeroID only and returns the first match. A null list yields null, as does no
    /// match.
    /// </summary>
    internal HeroData ContainData(List<HeroData> ori, HeroProperties tar)
    {
        if (ori == null)
            return null;
        for (int i = 0; i < ori.Count; i++)
        {
            if (ori[i].HeroID == tar.HeroID)
            {
                return ori[i];
            }
        }
        return null;
    }

    internal bool ContainData(List<HeroData> ori, HeroData tar) 
    {
        if (ori == null)
            return false;
        for (int i = 0; i < ori.Count; i++)
        {
            if (ori[i].HeroID == tar.HeroID)
            {
                return true;
            }
        }
        return false;
    }
    #endregion

    #region SaveData
    internal void SaveGameDir()
    {
        QuickSaveWriter writer = QuickSaveWriter.Create("Player");
        writer.Write("Info", CurPlayer);
        writer.Commit();
	}

    /// <summary>
    /// A null curHeros returns before anything changes, including the coin. Each owned hero whose
    /// ID appears in curHeros gains exp. The record only rises: with a record of 12 and inRecord 9,
    /// it stays 12. Values of 0 or below skip the record.
    /// </summary>
    internal void SaveGameResult(List<HeroData> curHeros, int exp,int coin, int inRecord = -1)
    {
        if (curHeros == null)
        {
            return;
        }
		CurPlayer.Coin += coin;
		for (int i = 0; i < CurPlayer.Heros.Count; i++)
        {
            if (ContainData(curHeros, CurPlayer.Heros[i]))
            {
                CurPlayer.Heros[i].EXP += exp;
            }
        }
		if (inRecord > 0)
		{
			CurPlayer.InfinityRecord = Mathf.Max(CurPlayer.InfinityRecord, inRecord);
		}
		QuickSaveWriter writer = QuickSaveWriter.Create("Player");
		writer.Write("Info", CurPlayer);
		writer.Commit();
 
    }
    #endregion

    #region ReadData
    /// <summary>
    /// Always rereads "Info" from disk and replaces the cached CurPlayer, so in-memory changes not
    /// yet saved are lost.
    /// </summary>
    internal List<HeroData> ReadAllHeros()
    {
        QuickSaveReader reader = QuickSaveReader.Create("Player");
        PlayerData a = reader.Read<PlayerData>("Info");
        _CurPlayer = a;
        if (a.Heros == null)
        {
            return new List<HeroData>();
        }
        return a.Heros;
    }
    /// <summary>
    /// Reads from disk only when nothing is cached. Otherwise it returns the cached Maps list
    /// itself, not a copy.
    /// </summary>
    internal List<ToolExtender.MapName> ReadAllMaps()
    {
        if (_CurPlayer == null)
        {
			QuickSaveReader reader = QuickSaveReader.Create("Player");
			PlayerData a = reader.Read<PlayerData>("Info");
			_CurPlayer = a;
		}
        if (_CurPlayer.Maps == null)
        {
            return new List<ToolExtender.MapName>();
        }
        return _CurPlayer.Maps;
    }



	#endregion
	#region Instantiate

	internal void HeroDataToPrefab(HeroData hd, CtrlUnit cu)
    {
        
    }

    /// <summary>
    /// InitProperties runs only when the loaded object has a CtrlUnit; the object is returned
    /// either way.
    /// </summary>
    internal GameObject CreateHero(HeroData hd, string url, Vector2 pos)
    {
        var go = Kernal.ResourcesManager.GetInstance().LoadAsset(url, true, pos);
        if (go.GetComponent<CtrlUnit>())
        {
            go.GetComponent<CtrlUnit>().InitProperties(hd);
        }
        return go;

    }
    /// <summary>
    /// Returns a fresh HeroData built from the first database entry with this ID, or null if there
    /// is none. Nothing here is random.
    /// </summary>
    internal HeroData GetRandomHero(ToolExtender.HeroName hn)
    {

        for (int i = 0; i < SODataBase.Instance.AllHeroList.Count; i++)
        {
            if (SODataBase.Instance.AllHeroList[i].HeroID == hn)
            {
                return (new HeroData(SODataBase.Instance.AllHeroList[i]));
            }
        }
        return null;
    }



    #endregion
    /// <summary>
    /// Chooses uniformly among database heroes the player does not own and appends one. It changes
    /// CurPlayer in memory only, so a later save call is needed to persist it. Nothing happens when
    /// every hero is owned.
    /// </summary>
    internal void AddRandomCard()
    {
        List < HeroProperties > remain = new List<HeroProperties>();
        foreach (var tar in SODataBase.Instance.AllHeroList)
        {
            // A hero counts as missing when the loop reaches the last owned hero with no match,
            // or when no hero is owned.
            if (CurPlayer.Heros.Count == 0)
            {
                remain.Add(tar);
            }
            for (int i = 0; i < CurPlayer.Heros.Count; i++)
            {
                if (tar.HeroID == CurPlayer.Heros[i].HeroID)
                {
                    break;
                }
                else if (i == CurPlayer.Heros.Count - 1)
                {
                    remain.Add(tar);
                    break;
                }
            }
        }
        if(remain.Count > 0)
        {
            var newH = new HeroData(remain[UnityEngine.Random.Range(0, remain.Count)]);
            CurPlayer.Heros.Add(newH);
        }
    }

    /// <summary>
    /// Negative amounts subtract. The result is saved immediately.
    /// </summary>
    internal void ModifyCoin(int amount)
    {
        CurPlayer.Coin += amount;
        SaveGameDir();
    }

	/// <summary>
	/// Removes only the first hero with this ID and does not save.
	/// </summary>
	internal void RemoveHeroData(HeroName hn)
	{
		for (int i = 0; i < CurPlayer.Heros.Count; i++)
		{
			if (CurPlayer.Heros[i].HeroID == hn)
			{
                CurPlayer.Heros.RemoveAt(i);
                break;
			}
		}

	}
    /// <summary>
    /// Returns the index in CurPlayer.Heros, or -1 if the hero is not owned.
    /// </summary>
    internal int FindHeroByID(HeroName hn)
    {
        for (int i = 0; i < CurPlayer.Heros.Count; i++)
        {
            if (CurPlayer.Heros[i].HeroID == hn)
            {
                return i;
            }
        }
        return -1;
    }
}
