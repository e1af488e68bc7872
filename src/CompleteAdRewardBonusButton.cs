/*
 * Lets the player pay price to finish an ad reward bonus. The button is enabled only while the
 * price is affordable, and this is rechecked on enable, on SetData and whenever ReceivedResources
 * fires. A click charges the price and passes amount to SaveWatchedAds.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;

public class CompleteAdRewardBonusButton : MonoBehaviour
{
    public PriceData price;
    public Button btn;
    int amount;
    
    // Start is called before the first frame update
    void Start()
    {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(Clicked);

        ApplicationManager.instance.listenerManager.StartListening(ListenerName.ReceivedResources, CheckPrice);
    }

    private void OnEnable()
    {
        CheckPrice();
    }

    public void SetData(PriceData _price, int _amount)
    {
        btn = GetComponent<Button>();
        price = _price;
        amount = _amount;
        CheckPrice();
    }

    void CheckPrice()
    {
        if(ApplicationManager.instance.gameManager.resourceManager.CanAfford(price))
        {
            btn.interactable = true;
        }
        else
        {
            btn.interactable = false;
        }
    }

    void Clicked()
    {
        // Checked again at click time because resources may have changed since the last
        // CheckPrice.
        if (ApplicationManager.instance.gameManager.resourceManager.CanAfford(price))
        {
            price.ChargePrice();
            ApplicationManager.instance.serverManager.SaveWatchedAds(amount, false);
        }
    }

    
}
