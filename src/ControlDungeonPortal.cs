/*
 * Any Player-tagged collider entering this trigger moves every unit in the heroes list to the
 * manager's player position, then sets the camera to size 6 and centres it on that spot.
 */
using UnityEngine;

public class ControlDungeonPortal : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            for(int i = 0; i < CtrlGameManager.Instance.Heros.Count; i++)
            {
                CtrlGameManager.Instance.Heros[i].transform.position = CtrlGameManager.Instance.PlayerTrans.position;
            }
            ControlCamera.Instance.Size = 6;
            ControlCamera.Instance.transform.position = CtrlGameManager.Instance.PlayerTrans.position;
        }
    }
}
