/*
 * Drives a tap-to-suck minigame. Each accepted button press squeezes the button, plays the "Xiluo"
 * animation and a sound, and nudges 螺蛳 upward. Win() runs a separate sequence: it disables the
 * button, moves 螺蛳 to a fixed height, then restores the button and the start position. isActing
 * and IsWinning gate Sucking, so presses are ignored while a squeeze or a win sequence is still
 * running.
 */
using Kernal;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    public static GameManager Instance;
    public Animator PangGeAni;
    public Button SuckButton;
    public GameObject 螺蛳;
    private bool isActing;

    private bool isWinning;
    public bool IsWinning { get => isWinning; set => isWinning = value; }

    private void Awake()
    {
        // Each Awake overwrites Instance, so the most recently awakened GameManager is the one
        // reachable statically.
        Instance = this;
	}

    void Start()
    {
        SuckButton.onClick.AddListener(() => { Sucking(); });
    }


    void Sucking()
    {
        // isActing stays true until the 0.06 s scale-back finishes, so a press lands roughly once
        // per 0.09 s at most.
        if (!isActing && !IsWinning)
        {
            isActing = true;
            SuckButton.transform.DOScale(new Vector3(0.8f, 0.8f, 0.8f), 0.03f).OnComplete(
            () =>
            {
                PangGeAni.SetTrigger("Xiluo");
                // Translate uses the object's local space by default, so each press raises 螺蛳 0.1
                // units along its own up axis.
                螺蛳.transform.Translate(Vector2.up * 0.1f);
                SuckButton.transform.DOScale(new Vector3(1, 1, 1), 0.06f).OnComplete(
                    () =>
                    {
                        isActing = false;
                    }
                 );

                // The sound plays when the shrink finishes, alongside the scale-back rather than
                // after it.
                SoundManagerAddOne.Instance.PlaySound("xiluo");
            }
            );
        }
        
    }

    public void Win()
    {
        // A second call during the win sequence is ignored until the reset inside the delayed call
        // clears isWinning.
        if (!isWinning)
		{
            isWinning = true;
            SuckButton.interactable = false;
            螺蛳.transform.DOLocalMoveY(2.66f, 1f).OnComplete(
            () =>
            {
                DOVirtual.DelayedCall(2f, () => {
					SuckButton.interactable = true;
                    isWinning = false;
                    // Only Y is reset, to -1.72; X keeps whatever value it has.
                    螺蛳.transform.localPosition = new Vector2(螺蛳.transform.localPosition.x, -1.72f);
				});
			}
            );
		}
        
    }
}
