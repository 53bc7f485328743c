/*
 * Plain data classes for the save profile that GlobalFunc writes through QuickSave. ItemData pairs
 * an item ID with a count. PlayerData bundles version, coins, heroes, inventory, maps, equips, the
 * infinity record and a code-redeemed flag. Its Coin setter also refreshes the coin label of
 * CardLibrary whenever a CardLibrary instance exists.
 */
using System.Collections.Generic;
using static ToolExtender;

public class ItemData
{
    private int _ItemID;
    private int _Num;
    public ItemData(int itemID, int num)
    {
        ItemID = itemID;
        Num = num;
    }
    public int ItemID
    {
        get => _ItemID;
        set => _ItemID = value;
    }
    public int Num
    {
        get => _Num;

        set => _Num = value;
    }
}

public class PlayerData
{
    private int _DataVer;
    private int _Coin;
    private List<ToolExtender.MapName> _Maps;
    private List<HeroData> _Heros;
    private List<ItemData> _Inventory;
    private List<EquipData> _Equips;
    private int _InfinityRecord;
    private bool _CodeRedeemed;
    /// <summary>
    /// Assigns through the properties, so the Coin setter also runs during construction.
    /// </summary>
    public PlayerData(int dv, int co, List<HeroData> heros, List<ItemData> inventory, List<ToolExtender.MapName> maps, int inRecord, bool codeRedeemed, List<EquipData> equips)
    {
        DataVer = dv;
        Coin = co;
        Heros = heros;
        Inventory = inventory;
        Maps = maps;
		InfinityRecord = inRecord;
		CodeRedeemed = codeRedeemed;
		Equips = equips;
    }
    public List<HeroData> Heros
    {
        get => _Heros;

        set => _Heros = value;
    }

    public List<ItemData> Inventory
    {
        get => _Inventory;

        set => _Inventory = value;
    }
    public List<ToolExtender.MapName> Maps
    {
        get => _Maps;

        set => _Maps = value;
    }
    /// <summary>
    /// Compared against ToolExtender.Version when loading, and a mismatch discards the save.
    /// </summary>
    public int DataVer
    {
        get => _DataVer;

        set => _DataVer = value;
    }
    public int Coin
    {
        get { return _Coin; }

        // The label update reads the coin from GlobalFunc.Instance.CurPlayer rather than from this
        // object.
        set
        {
            _Coin = value;
            if (CardLibrary.Instance)
            {
                CardLibrary.Instance.CoinText.text = GlobalFunc.Instance.CurPlayer.Coin.ToString();
            }

        }
    }
	public int InfinityRecord
	{
		get { return _InfinityRecord; }
		set { _InfinityRecord = value; }
	}
	public bool CodeRedeemed
    {
        get { return _CodeRedeemed; }
        set { _CodeRedeemed = value; }
    }
	public List<EquipData> Equips
    {
        get { return _Equips; }
        set { _Equips = value; }
    }
}
