using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// Runs PointDownActions on pointer-down rather than on click.
/// </summary>
public class OnButtonPressed : MonoBehaviour, IPointerDownHandler
{
    public UnityEvent PointDownActions;

    public void OnPointerDown(PointerEventData eventData)
    {
        PointDownActions.Invoke();
    }
}
