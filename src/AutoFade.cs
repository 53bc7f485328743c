/*
 * Shows this CanvasGroup at full opacity on each enable, plays the "damn" sound, waits three
 * seconds, fades it out over a second and a half, then deactivates the object.
 */
using Kernal;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;

[RequireComponent(typeof(CanvasGroup))]
public class AutoFade : MonoBehaviour
{
    private CanvasGroup cg;
    private void Awake()
    {
        cg = GetComponent<CanvasGroup>();
    }
    private void OnEnable()
    {
        cg.alpha = 1f;
        SoundManagerAddOne.Instance.PlaySound("damn");
        DOVirtual.DelayedCall(3f, () =>
        {
            cg.DOFade(0f, 1.5f).OnComplete(() =>
            {
                gameObject.SetActive(false);
            });
        });
    }
    private void OnDestroy()
    {
        // Kills every running DOTween tween in the scene, not only the ones this component
        // started.
        DOTween.KillAll();
    }
}
