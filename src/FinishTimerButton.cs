/*
 * Offers to finish an incrementor's server timer early for gold. A one-entry gold PriceData is
 * built at Start, its price is recomputed every frame from the timer's progress, and the button is
 * enabled only while that gold is affordable.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent (typeof(Button))]
public class FinishTimerButton : MonoBehaviour
{
    public Button btn;
    public ResourceValue finishPriceDisplay;
    PriceData price;
    public Incrementor incrementor;
    // Start is called before the first frame update
    void Start()
    {
        btn = GetComponent<Button>();

        //add a gold price to the timer
        price = ScriptableObject.CreateInstance<PriceData>();
        // These four lists run in parallel; index 0 holds the single gold entry that SetPrice
        // overwrites.
        price.PriceExponents.Add(1f);
        price.Resources.Add(ResourceType.Gold);
        price.Prices.Add(0);
        price.PricesPerLevel.Add(0);

        SetPrice();
        
        btn.onClick.AddListener(Clicked);
    }

    void Update()
    {
        SetPrice();
    }

    public void SetPrice()
    {
        //cost to finish over time
        int finishPrice = (int)(incrementor.data.GetPrice(ResourceType.Wood) * (incrementor.serverTimer.timer / incrementor.serverTimer.totalTime));
        // Example: a wood price of 200 with timer 30 and totalTime 120 gives 200 × 0.25 = 50 gold;
        // the int cast truncates, so 49.9 becomes 49.
        price.Prices[0] = finishPrice;
        finishPriceDisplay.SetResource(ResourceType.Gold, finishPrice);

        if (!ApplicationManager.instance.gameManager.resourceManager.CanAfford(price))
        {
            btn.interactable = false;
        }
        else
        {
            btn.interactable = true;
        }
    }

    void Clicked()
    {
        //finish the timer
        if (ApplicationManager.instance.gameManager.resourceManager.CanAfford(price))
        {
            // The timer is completed before the gold is charged.
            incrementor.serverTimer.Complete();
            price.ChargePrice();
        }
    }
}
