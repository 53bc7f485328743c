/*
 * A pickup that carries one equipment record, either rolled at random or assigned, and tints its
 * sprite by that record's rarity. When a living hero touches it, it returns itself to the "_Items"
 * pool, adds the record to the dungeon manager's collected list (only when the current manager is
 * a CtrlDGManager) and plays the item sound.
 */
using Kernal;
using UnityEngine;
using static ToolExtender;

public class ControlDropEquip : MonoBehaviour
{
    private ControlHero _TargetUnit;
    private EquipData _CurEInfo;
    public void GetRandomEquip()
    {
        // Random.Range with ints excludes the max, so in 20 of 100 rolls every rarity can come up;
        // otherwise the last Rarity value is left out.
        int num = Random.Range(0, Random.Range(0, 100) < 20 ? System.Enum.GetNames(typeof(Rarity)).Length : System.Enum.GetNames(typeof(Rarity)).Length - 1);
        Rarity rar = (Rarity)num;
        // Power rises with rarity index: for num 2 it is rolled in 6 to 9 and passed through
        // GetNumDecimal with 2; level starts at 0.
        SetEquip((EquipName)Random.Range(0, System.Enum.GetNames(typeof(EquipName)).Length),rar, ToolExtender.GetNumDecimal(Random.Range(num * 3, num * 3 + 3f), 2), 0);
    }
    public void SetEquip(ToolExtender.EquipName en, ToolExtender.Rarity rar, float power, int level)
    {
        _CurEInfo = new EquipData(en, rar, power, level);
        GetComponent<SpriteRenderer>().color = rar.RarityToColor();
    }

    private void OnCollisionStay2D(Collision2D collision)
    {
        // Forwards to the enter handler, so a hero standing on the drop still collects it.
        OnCollisionEnter2D(collision);
    }
    private void OnCollisionEnter2D(Collision2D collision)
    {
        _TargetUnit = collision.gameObject.GetComponent<ControlHero>();
        if (_TargetUnit &&!_TargetUnit.IsDead)
        {
            PoolManager.PoolsArray["_Items"].RecoverGameObject(gameObject);
            if (_CurEInfo!=null)
            {
                var dgManager = CtrlGameManager.Instance as CtrlDGManager;
                if (dgManager)
                {
                    dgManager.EquipsGot.Add(_CurEInfo);
                }
            }
            ItemFunc.PlayItemSound(_TargetUnit);
        }
    }
}
