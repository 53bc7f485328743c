using TMPro;
using UnityEngine;

/// <summary>
/// The dungeon result page: tiers, exp and coin won.
/// </summary>
public class ResultPop : MonoBehaviour
{
    public TextMeshProUGUI TierText, ExpText, CoinText;

    public void SetText(int tier, int exp, int coin)
    {
        TierText.text = tier + "";
        ExpText.text = exp + "";
        CoinText.text = coin + "";
    }
}
