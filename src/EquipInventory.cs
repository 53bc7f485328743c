/*
 * Builds one EquipSlot per EquipData from a prefab under this object and gives each a MouseDrag
 * linked back to this inventory. The slots are kept in a list that RefreshData, RemoveSlot and
 * ToggleSlot act on.
 */
using Kernal;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EquipInventory : MonoBehaviour
{
    private List<EquipSlot> _EquipSlots = new List<EquipSlot>();
    public Canvas ForgeCanvas;

    public void InitSlots(List<EquipData> elist)
    {
        for (int i = 0; i < elist.Count; i++)
        {
            EquipSlot es = ResourcesManager.GetInstance().LoadAsset("Prefabs/UI/EquipSlot", true, transform.position, Quaternion.identity, null).GetComponent<EquipSlot>();
            // Passing false keeps the prefab's local layout instead of its world position.
            es.transform.SetParent(this.transform,false);
            es.InitEquip(elist[i], ToolExtender.GetEquipSetting(elist[i]));
            es.SetupMouseDrag(this);
            _EquipSlots.Add(es);
        }
    }
    public void RefreshData(List<EquipData> elist) 
    {
        // Data is matched to slots by index, and a shorter list is ignored. Only the data
        // reference changes, not the icon or colour.
        if (elist.Count < _EquipSlots.Count) return;
        for (int i = 0; i < _EquipSlots.Count; i++)
        {
            _EquipSlots[i].CurEquipData = elist[i];
        }
    }
    public void RemoveSlot(EquipSlot es)
    {
        if (es)
        {
            _EquipSlots.Remove(es);
            Destroy(es.gameObject);
        }
    }

    public void ToggleSlot(EquipSlot es, bool isOn = false)
    {
        es.GetComponent<Button>().interactable = isOn;
    }
}
