using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static ToolExtender;

/// <summary>
/// A hero card: name, level and equips, its background coloured by its choose status. The Button on
/// the same object takes the clicks.
/// </summary>
public class CardView : MonoBehaviour
{
    public TextMeshProUGUI NameText, LevelText, EquipText;
    public Image BG;

    HeroData _CurHD;
    ChooseStatus _CurStatus;
    public HeroData CurHD { get => _CurHD; }
    public ChooseStatus CurStatus { get => _CurStatus; }
    public bool IsTouch { set => GetComponent<Button>().interactable = value; }

    public void InitCard(HeroData hd)
    {
        _CurHD = hd;
        NameText.text = hd.HeroName;
        LevelText.text = "Lv." + hd.Level;
        SetStatus(ChooseStatus.Off);
        UpdateEquip(hd.Equips);
    }

    public void SetStatus(ChooseStatus cs)
    {
        _CurStatus = cs;
        BG.color = StatusColorDic[cs];
    }

    public void AddEquip(EquipData ed)
    {
        _CurHD.Equips.Add(ed);
        UpdateEquip(_CurHD.Equips);
    }

    public void UpdateEquip(List<EquipData> elist)
    {
        EquipText.text = string.Join(" ", elist.ConvertAll(e => e.EID));
    }
}
