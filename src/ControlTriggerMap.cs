/*
 * A one-shot map trigger: outside battle, the first hero to enter sets IsAct and starts
 * ControlMap's AdjustPos coroutine for the linked tile.
 */
using UnityEngine;

public class ControlTriggerMap : MonoBehaviour
{
    public bool IsAct;
    [SerializeField]
    private ControlTile _Ctile;
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if ((CtrlGameManager.Instance as CtrlDGManager).IsBattle)
        {
            return;
        }
        if (!IsAct)
        {
            if (ControlMap.Instance != null)
            {
                if (collision.GetComponent<ControlHero>() != null)
                {
                    // IsAct is set first so later entries do nothing; it is public, so other code
                    // can re-arm it.
                    IsAct = true;
                    StartCoroutine(ControlMap.Instance.AdjustPos(_Ctile));
                }
            }
        }
    }
}
