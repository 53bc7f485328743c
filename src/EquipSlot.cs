/*
 * Shows one equipment entry as an icon on a rarity-coloured background and pops its description
 * through ForgePage when clicked. EquipInventory calls InitEquip and SetupMouseDrag on each new
 * slot.
 */
using Kernal;
using UnityEngine;
using UnityEngine.UI;

public class EquipSlot : MonoBehaviour
{
    [SerializeField]Image EIcon;
    public Image BG;
    MouseDrag _MouseDrag;

    EquipData _CurEquipData;
    public EquipData CurEquipData { get => _CurEquipData; set => _CurEquipData = value; }

    EquipSettings _CurEquipSettings;
    public EquipSettings CurEquipSettings { get => _CurEquipSettings; set => _CurEquipSettings = value; }

    Button _CurBtn;
    private void Awake()
    {
        // InitEquip uses this cached Button, so it must run after Awake.
        _CurBtn = GetComponent<Button>();
    }
    public void SetupMouseDrag(EquipInventory _inventory)
    {
        _MouseDrag = gameObject.AddComponent<MouseDrag>();
        _MouseDrag.SetInventory(this, _inventory , _inventory.ForgeCanvas);
    }
    public void InitEquip(EquipData einfo, EquipSettings esetting)
    {
        _CurEquipData = einfo;
        _CurEquipSettings = esetting;

        EIcon.sprite = esetting.Icon;

        var bgColor = ToolExtender.RarityToColor(einfo.Rarity);
        bgColor.a = 150;
        BG.color = bgColor;

        _CurBtn.onClick.RemoveAllListeners();
        
        // The popup text is built once here, so later data changes do not alter it. For example,
        // Power 12 turns "<Power> damage" into "12 damage", placed after the name and a colon.
        string desc = esetting.Name + ":" + esetting.Desc.Replace("<Power>", einfo.Power + "");

        _CurBtn.onClick.AddListener(
            () =>
            {
                ForgePage.Instance.PopText(desc);
            });
    }
}
