/*
 * Fades its canvas group in each time it is enabled and wires the resume button to
 * CtrlGameManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI2Page : MonoBehaviour
{
    public CanvasGroup _CG;
    public Button _ResumeBtn;
    public Transform _IntContent;
    bool _IsFade = false;
    private void OnEnable()
    {
        if (_CG)
        {
            _CG.alpha = 0;
            _IsFade = true;
        }
    }
    // Start is called before the first frame update
    void Start()
    {
        _ResumeBtn.onClick.AddListener(() =>
        {
            CtrlGameManager.Instance.ResumeGame();
        }); 
    }

    // Update is called once per frame
    void Update()
    {
        if (_IsFade && _CG)
        {
            // Eases alpha toward 1 each frame, and the updates stop once alpha passes 0.9.
            _CG.alpha =Mathf.SmoothStep(_CG.alpha, 1, Time.fixedDeltaTime * 4);
            if (_CG.alpha > 0.9)
            {
                _IsFade = false;
            }
        }
    }

}
