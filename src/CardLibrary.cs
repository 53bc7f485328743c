using TMPro;
using UnityEngine;

/// <summary>
/// The card library screen; PlayerData.Coin keeps CoinText up to date.
/// </summary>
public class CardLibrary : MonoBehaviour
{
    public static CardLibrary Instance;
    public TextMeshProUGUI CoinText;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        CoinText.text = GlobalFunc.Instance.CurPlayer.Coin + "";
    }
}
