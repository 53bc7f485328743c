using TMPro;
using UnityEngine;

/// <summary>
/// The forge screen: a slot per owned equip, and the first saved hero's card to drop them on.
/// </summary>
public class ForgePage : MonoBehaviour
{
    public static ForgePage Instance;
    public EquipInventory Inventory;
    public CardView _CurCV, OriCV;
    public TextMeshProUGUI PopupText;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        Inventory.InitSlots(GlobalFunc.Instance.CurPlayer.Equips);
        HeroData hero = GlobalFunc.Instance.CurPlayer.Heros[0];
        _CurCV.InitCard(hero);
        OriCV.InitCard(hero);
    }

    public void PopText(string s)
    {
        PopupText.text = s;
        PopupText.gameObject.SetActive(true);
    }
}
