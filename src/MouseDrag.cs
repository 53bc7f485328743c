/*
 * Lets an equipment slot be dragged onto the forge page: dragging disables the slot's button and
 * floats a pointer copy under the cursor, and the drop target decides the outcome. Dropping on a
 * CardView whose hero the player owns tries to teach the equipment for coins, dropping on an
 * object named "Process" sells it, and any other drop restores the slot. Teaching and selling both
 * remove the slot, drop the equipment from the player's list and save.
 */
using Kernal;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MouseDrag : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    EquipSlot _UISlot;
    EquipInventory _Inventory;
    GameObject _DragInstance;

    Canvas _Canvas;

    /// <summary>
    /// Must be called before any drag, since every handler uses these three references.
    /// </summary>
    public void SetInventory(EquipSlot uislot,EquipInventory inventory, Canvas c)
    {
        _UISlot = uislot;
        _Inventory = inventory;
        _Canvas = c;
    }


    public void OnBeginDrag(PointerEventData eventData)
    {
        _Inventory.ToggleSlot(_UISlot);
        _DragInstance = ResourcesManager.GetInstance().LoadAsset("Prefabs/UI/EquipPointer", true, transform.position, Quaternion.identity, null);
        _DragInstance.transform.GetComponent<Image>().color = _UISlot.BG.color;
        _DragInstance.transform.Find("Icon").GetComponent<Image>().sprite = _UISlot.CurEquipSettings.Icon;

        _DragInstance.transform.SetParent(_Inventory.ForgeCanvas.transform);
        _DragInstance.transform.localScale = Vector3.one;
    }
    public void OnDrag(PointerEventData eventData)
    {
        if (_DragInstance!=null)
        {
            // Follows the mouse in world space, with z flattened to 0.
            Vector3 t = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            t.z = 0;
            _DragInstance.transform.position = t;
        }
    }
    public void OnEndDrag(PointerEventData eventData)
    {
        var t = eventData.pointerCurrentRaycast.gameObject;
        if (t != null && t.GetComponent<CardView>() != null && GlobalFunc.Instance.CurPlayer.Heros.Contains(ForgePage.Instance._CurCV.CurHD))
        {
            // The cost grows with rarity; for example, rarity 2 costs 2 * 200 + 100 = 500 coins.
            int money = (int)_UISlot.CurEquipData.Rarity * 200 + 100;
            if (GlobalFunc.Instance.CurPlayer.Coin >= money)
            {
                if (ForgePage.Instance._CurCV.CurHD.Equips.Count < 6)
                {
                    GlobalFunc.Instance.CurPlayer.Coin -= money;
                    // The coins are spent either way, but the equipment is added only on a 60
                    // percent roll.
                    if (Random.Range(0, 100f) < 60f)
                    {
                        ForgePage.Instance._CurCV.AddEquip(_UISlot.CurEquipData);
                        ForgePage.Instance.OriCV.UpdateEquip(ForgePage.Instance._CurCV.CurHD.Equips);
                        
                        ForgePage.Instance.PopText("似乎学会了");
                    }
                    else
                    {
                        ForgePage.Instance.PopText("没有学会该技能");
                    }
                    _Inventory.RemoveSlot(_UISlot);
                    Destroy(_DragInstance);
                    print(GlobalFunc.Instance.CurPlayer.Equips.Remove(_UISlot.CurEquipData));
                    GlobalFunc.Instance.SaveGameDir();
                }
                else
                {
                    ForgePage.Instance.PopText("最多学习6个技能");
                    EndDragProcess();
                }
            }
            else
            {
                ForgePage.Instance.PopText("你没有" + money + "金钱学习该技能");
                EndDragProcess();
            }
        }
        else if (t != null && t.name == "Process")
        {
            // Selling pays rarity * 10 + 100, for example 120 coins for rarity 2.
            GlobalFunc.Instance.CurPlayer.Coin += (int)_UISlot.CurEquipData.Rarity * 10 + 100;
            _Inventory.RemoveSlot(_UISlot);
            Destroy(_DragInstance);
            ForgePage.Instance.PopText("出售成功");
            GlobalFunc.Instance.CurPlayer.Equips.Remove(_UISlot.CurEquipData);
            GlobalFunc.Instance.SaveGameDir();
        }
        else
        {
            EndDragProcess();
        }

        // Selects whatever was under the pointer, which may be null.
        EventSystem.current.SetSelectedGameObject(t);
    }
    void EndDragProcess()
    {
        _Inventory.ToggleSlot(_UISlot, true);
        Destroy(_DragInstance);
    }
    /// <summary>
    /// Does the same cleanup as EndDragProcess, so other callers can cancel a drag.
    /// </summary>
    public void ForceEndMouseDrag()
    {
        _Inventory.ToggleSlot(_UISlot, true);
        Destroy(_DragInstance);
    }
}
