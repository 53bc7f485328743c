/*
 * Spawns pickups from the "_Items" pool. BirthGift drops an owned gift at a target, and RandomGift
 * spawns a snack at this object's position and sets its IsRot. Instance is assigned in Awake, so
 * an active ControlSpawn must exist before callers use it.
 */
using UnityEngine;

public class ControlSpawn : MonoBehaviour
{
    public static ControlSpawn Instance;

    private void Awake()
    {
        Instance = this;
    }

    public void BirthGift(CtrlUnit owner, Transform target)
    {
        var itemObj = PoolManager.PoolsArray["_Items"].BirthGameObject("LuosiGift",target.position,Quaternion.identity);

        if (itemObj.GetComponent<ControlDrop>())
        {
            itemObj.GetComponent<ControlDrop>().Owner = owner;
        }
    }
    
    public GameObject RandomGift(bool isRot = false, bool isRandom = false, int curIndex = -1)
    {
        // A non-negative curIndex picks that snack directly and must be below AvaSnack.Count.
        // Otherwise the int Random.Range picks from 0 to Count-1.
        int r = curIndex>=0? curIndex: Random.Range(0, ItemFunc.AvaSnack.Count);
        var itemObj = PoolManager.PoolsArray["_Items"].BirthGameObject(ItemFunc.AvaSnack[r].ToString(),transform.position,Quaternion.identity);
        if(itemObj.GetComponent<ControlGift>())
        {
            if (!isRot)
            {
                itemObj.GetComponent<ControlGift>().IsRot = false;
            }
            else
            {
                // The Zhi snack type always ends with IsRot false, whatever isRot says.
                if (itemObj.GetComponent<ControlGift>().CurSnackType != ItemFunc.SnackType.Zhi)
                {
                    itemObj.GetComponent<ControlGift>().IsRot = isRot;
                    // Random.Range(0,10) > 2 holds for 3 through 9, so 7 in 10 calls clear IsRot
                    // again and about 30% keep it.
                    if (isRandom && Random.Range(0, 10) > 2)
                    {
                        itemObj.GetComponent<ControlGift>().IsRot = false;
                    }
                }
                else
                {
                    itemObj.GetComponent<ControlGift>().IsRot = false;
                }
            }
            
        }

        return itemObj;
    }

}
