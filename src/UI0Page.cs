/*
 * Keeps a Rou transform near its start position: XiLuo pushes it left by up to about 100 units,
 * and Update drifts it back right while IsXiLuo is on.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UI0Page : MonoBehaviour
{
    bool _IsXiLuo;
    public bool IsXiLuo 
    {
        // Setting IsXiLuo resets Rou to its start and shows or hides its parent.
        get=>_IsXiLuo; set
        {
            _IsXiLuo = value;
            Rou.transform.localPosition = _OriRouPos;
            Rou.parent.gameObject.SetActive(_IsXiLuo);
        }
    }
    Vector3 _OriRouPos;
    public Transform Rou;
    public static UI0Page Instance;
    public Button BackButton;
    public Image PCSpecialBtn;

    private void Awake()
    {
        Instance = this;
        _OriRouPos = Rou.transform.localPosition;

    }
    // Start is called before the first frame update
    void Start()
    {
        BackButton.onClick.AddListener(() =>
        {
            CtrlGameManager.Instance.ShowEndMenu();
        });
    }

    // Update is called once per frame
    void Update()
    {
        if (IsXiLuo)
        {
            if (Rou.transform.localPosition.x <= _OriRouPos.x)
            {
                // Moves right at 20 units per second until it passes the start x.
                Rou.transform.localPosition += Vector3.right * Time.deltaTime * 20;
            }
        }
    }

    public void XiLuo(float push) 
    {
        // A push of 1 moves Rou 10 units left; no push applies once it is more than 100 left of
        // start.
        if (Rou.transform.localPosition.x >= _OriRouPos.x - 100) 
        {
            Rou.transform.localPosition += push * Vector3.left * 10;
        }
    }

}
