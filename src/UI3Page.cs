/*
 * Shop overlay with a coin count and a buy button that TogglePriceTag arms for one item and hero;
 * BuyAction triggers the same purchase from code.
 */
using TMPro;
using UnityEngine;

public class UI3Page : MonoBehaviour
{
    public static UI3Page Instance;
    public TextMeshProUGUI PriceText;
    public TextMeshProUGUI CoinText;
    public OnButtonPressed BuyButton;
    ControlMerch _CurMerch;
    private void Awake()
    {
        Instance = this;
    }
    public void SetCoinText(int coin)
    {
        CoinText.text = coin + "";
    }
    public void TogglePriceTag(bool isOn, int price = 0, ControlHero ch = null, ControlMerch cm =null)
    {
        BuyButton.gameObject.SetActive(isOn);
        // The listeners are cleared on every call, so only the latest item can be bought.
        BuyButton.PointDownActions.RemoveAllListeners();
        if (isOn)
        {
            BuyButton.GetComponent<UnityEngine.UI.Button>().interactable = ch.Money >= price;

            BuyButton.PointDownActions.AddListener(() =>
            {
                // The checks repeat at press time, so a bought item or spent money blocks the
                // purchase even if the button stayed enabled.
                if (cm && !cm.IsBought && ch.Money >= price)
                {
                    cm.BuyThis(ch);
                    // An enhanced TieDan hero scales the effect by agility * 0.01 + 0.5, so 30
                    // agility gives 0.8; other heroes get 1.
                    ItemFunc.ItemEffect(cm.CurSnackType, ch,ch.SEnhanced && ch._curHeroType==CtrlUnit.HeroType.TieDan? ch.CurHeroData.GetCurAgi() * 0.01f + 0.5f :1f);
                    ItemFunc.PlayItemSound(ch);
                }
            });
            PriceText.text = price + "";
        }
    }
    public void BuyAction()
    {
        BuyButton.PointDownActions.Invoke();
    }
}
