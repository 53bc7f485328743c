/*
 * Keeps a row of five map tiles and scrolls it by moving the leftmost tile to the right end.
 * InitMap spawns the tiles one tile-width apart and stores them left to right, so list index 2 is
 * the middle slot. AdjustPos is a coroutine that callers must start. When it runs for the middle
 * tile outside battle, it shifts the row, summons enemies and resets tile colliders. It then pulls
 * stragglers forward and rebuilds the wall list. NextTier ends the battle, first dropping a reward
 * if one was running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Kernal;

public class ControlMap : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so the last ControlMap to wake is the one used.
    /// </summary>
    public static ControlMap Instance;

    private List<ControlTile> _CurTiles;

    private void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        InitMap();
    }

    private void InitMap()
    {
        _CurTiles = new List<ControlTile>();
        GameObject go0 = ResourcesManager.GetInstance().LoadAsset("Prefabs/MapTile/Base", true, Vector3.zero, Quaternion.identity, transform);
        // Spacing is go0's localScale.x. Vector3.left is negative x, so go1 and go2 sit one and
        // two widths left, and go3 and go4 sit to the right.
        GameObject go1 = ResourcesManager.GetInstance().LoadAsset("Prefabs/MapTile/Base", true, Vector3.zero + Vector3.left * go0.transform.localScale.x, Quaternion.identity, transform);
        GameObject go2 = ResourcesManager.GetInstance().LoadAsset("Prefabs/MapTile/Base", true, Vector3.zero + Vector3.left * go0.transform.localScale.x * 2, Quaternion.identity, transform);
        GameObject go3 = ResourcesManager.GetInstance().LoadAsset("Prefabs/MapTile/Base", true, Vector3.zero - Vector3.left * go0.transform.localScale.x, Quaternion.identity, transform);
        GameObject go4 = ResourcesManager.GetInstance().LoadAsset("Prefabs/MapTile/Base", true, Vector3.zero - Vector3.left * go0.transform.localScale.x * 2, Quaternion.identity, transform);
        // Added in x order (go2, go1, go0, go3, go4), so index 2 is the tile at the origin.
        _CurTiles.Add(go2.GetComponent<ControlTile>());
        _CurTiles.Add(go1.GetComponent<ControlTile>());
        _CurTiles.Add(go0.GetComponent<ControlTile>());
        _CurTiles.Add(go3.GetComponent<ControlTile>());
        _CurTiles.Add(go4.GetComponent<ControlTile>());
    }

    /// <summary>
    /// Outside battle this skips the gift but still calls StartCollider(0) on the middle tile.
    /// </summary>
    internal void NextTier()
    {
        // 当前是在战斗中，刷出下一关奖励
        if ((CtrlGameManager.Instance as CtrlDGManager).IsBattle)
        {
            GameObject go = PoolManager.PoolsArray["_Items"].BirthGameObject("SuperJianLiBao", _CurTiles[2].RefreshPoint.position, Quaternion.identity);
            go.GetComponent<ControlGift>().IsPickable = true;
        }
        (CtrlGameManager.Instance as CtrlDGManager).IsBattle = false;

        _CurTiles[2].StartCollider(0);
    }

    internal IEnumerator AdjustPos(ControlTile ct)
    {
        // 战斗中不换图
        if ((CtrlGameManager.Instance as CtrlDGManager).IsBattle)
        {
            yield break;
        }

        // Only the middle tile shifts the row. Any other tile, or one not in the list (IndexOf
        // gives -1), does nothing.
        if (_CurTiles.IndexOf(ct) == 2)
        {
            // 把最左边的地块平移到最右边
            _CurTiles[0].transform.localPosition -= Vector3.left * _CurTiles[0].transform.localScale.x * _CurTiles.Count;
            (CtrlGameManager.Instance as CtrlDGManager).SummonNewEnemies(_CurTiles[3].RefreshPoint);
            // Rotating the list keeps it ordered left to right after the move.
            _CurTiles.Add(_CurTiles[0]);
            _CurTiles.RemoveAt(0);
            for (int i = 0; i < _CurTiles.Count; i++)
            {   // 左右的都放下去
                _CurTiles[i].StartCollider(0);
            }
            // Colliders are first reset, then set per tile a tenth of a second later.
            yield return new WaitForSeconds(0.1f);
            _CurTiles[_CurTiles.Count - 1].TriggerMap.IsAct = false;
            _CurTiles[_CurTiles.Count - 1].StartCollider(1);
            _CurTiles[0].StartCollider(-1);
            _CurTiles[1].StartCollider(-1);
            _CurTiles[2].StartCollider(1);

            // Living ControlEnemy entries left of tile 1's left collider are moved onto Heros[0],
            // so Heros must not be empty.
            for(int i = 0; i < CtrlGameManager.Instance.Heros.Count; i++)
            {// 把最左边超出左边边界的怪拉到英雄那去
                if (!CtrlGameManager.Instance.Heros[i].IsDead
                    && CtrlGameManager.Instance.Heros[i] as ControlEnemy
                    && CtrlGameManager.Instance.Heros[i].transform.position.x < _CurTiles[1].LeftCollider.transform.position.x)
                {
                    CtrlGameManager.Instance.Heros[i].transform.position = CtrlGameManager.Instance.Heros[0].transform.position;
                }
            }

            // The new walls are tile 1's left edge and tile 2's right edge.
            CtrlGameManager.Instance.Walls.Clear();
            CtrlGameManager.Instance.Walls.Add(_CurTiles[1].LeftCollider);
            CtrlGameManager.Instance.Walls.Add(_CurTiles[2].RightCollider);
        }
    }
}
