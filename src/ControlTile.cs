/*
 * Holds a tile's two side colliders, its refresh point and its trigger map, and StartCollider
 * picks which side is active.
 */
using UnityEngine;

public class ControlTile : MonoBehaviour
{
    public GameObject LeftCollider;
    public GameObject RightCollider;
    public Transform RefreshPoint;
    public ControlTriggerMap TriggerMap;

    /// <summary>
    /// dir 1 enables only the right collider, -1 only the left and 0 neither; any other value
    /// leaves both unchanged.
    /// </summary>
    public void StartCollider(int dir)
    {
        if (dir == 1)
        {
            RightCollider.SetActive(true);
            LeftCollider.SetActive(false);
        }
        else if (dir == -1)
        {
            RightCollider.SetActive(false);
            LeftCollider.SetActive(true);
        }
        else if (dir == 0)
        {
            RightCollider.SetActive(false);
            LeftCollider.SetActive(false);
        }
    }
}
