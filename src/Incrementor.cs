using System.Collections.Generic;
using UnityEngine;
using TMPro;

//Keeps track of a type's level and prices of the next level.
public class Incrementor : MonoBehaviour
{

    /// <summary>
    /// Called after every successful level-up, after prices are rebuilt and before the server is
    /// told.
    /// </summary>
    public delegate void DoIncrementAction();

    public bool isUpgrade;
    public UpgradeType upgradeType;
    /// <summary>
    /// Shown level is currentLevel - offset + 1, so with offset 2 a currentLevel of 3 reads as
    /// level 2.
    /// </summary>
    public int offset = 2;//show one level higher than our current

    public IncrementorData baseData;
    public IncrementorData data;
    public DoIncrementAction doIncrementAction;

    public TextMeshProUGUI LevelText;
    public string levelTextFormat = "{0} {1}";//the first thing is the label, the second number, in case we need to edit the order
    public List<string> levelTextWords = new List<string>(); //words to put before the number, so we can more easily localize
    public TextMeshProUGUI TitleText;
    public TextMeshProUGUI DescriptionText;
    public TextMeshProUGUI ResearchTimeText;
    public UnityEngine.UI.Image progressImage;
    public GameObject progressRow;
    public GameObject upgradeRow;
    public Transform PriceContainer;

    public ServerTimer serverTimer;
    public IncrementorButton incrementorButton;

    public string timerKey;
    public float researchDuration;

    // Start is called before the first frame update
    void Start()
    {
        //if we don't have data, get it from our base. At runtime we need this to be a scriptableobject so we can modify it
        if (data == null)
        {
            // Init builds the runtime copy here, so SetLevel below never re-runs Init.
            Init(baseData);
            //after we create that data set it to our current level
            SetLevel(ApplicationManager.instance.gameManager.incrementorManager.UpgradeLevels[this.upgradeType]);
        }
    }

    public void Init(IncrementorData incrementorData)
    {
        // Only the first call builds a copy; later calls reuse it so baseData is never changed at
        // runtime.
        if (data == null)
        {
            data = ScriptableObject.CreateInstance<IncrementorData>();
            data.Init(incrementorData);
        }
        if (TitleText)
        {
            TitleText.text = UIManager.Capitalize(ApplicationManager.instance.localizationManager.GetLocalizedValue(data.TitleKey), false);
        }
        if (DescriptionText)
        {
            DescriptionText.text = ApplicationManager.instance.localizationManager.GetLocalizedValue(data.DescriptionKey);
        }
        //here is our research check
        if (researchDuration > 0)
        {
            // The timer is looked up or created by timerKey, so research started in an earlier
            // session comes back with its started and complete state.
            serverTimer = ApplicationManager.instance.gameManager.serverTimerManager.AddNewServerTimer(timerKey, researchDuration);
            serverTimer.progressImage = progressImage;
            serverTimer.timeDisplay = ResearchTimeText;
            // Research that finished while away is applied at once, which levels up without
            // charging, and only then is the server told the timer is done.
            if (serverTimer.started && serverTimer.complete)
            {
                OnResearchComplete();
                ApplicationManager.instance.gameManager.serverTimerManager.CompleteServerTimer(timerKey);
            }
            else if (!serverTimer.started)
            {
                upgradeRow.SetActive(true);
                progressRow.SetActive(false);
            }
            else
            {
                upgradeRow.SetActive(false);
                progressRow.SetActive(true);
                // Research still running levels up through this callback when the timer ends.
                serverTimer.doOnComplete.Add(OnResearchComplete);
            }
        }
    }

    public void BeginResearch()
    {
        // The cost is paid up front at the current level, so completion levels up with ChargePrice
        // false.
        ChargeCost();
        ApplicationManager.instance.gameManager.serverTimerManager.StartServerTimer(timerKey);
        // Callbacks are appended, so starting research more than once on the same timer would add
        // the completion more than once.
        serverTimer.doOnComplete.Add(OnResearchComplete);
        serverTimer.timeDisplay = ResearchTimeText;
        upgradeRow.SetActive(false);
        progressRow.SetActive(true);
    }

    //when research is complete, reset row visibility and do an upgrade
    public void OnResearchComplete()
    {
        upgradeRow.SetActive(true);
        progressRow.SetActive(false);
        IncrementLevel(false);
    }

    public void IncrementLevel(bool ChargePrice = true)
    {
        // With ChargePrice false the affordability check is skipped, since the cost was already
        // paid.
        if (CanAfford() || !ChargePrice)//or we made the transactionearlier
        {
            // Nothing below runs, and nothing is charged, when data refuses the level-up.
            if (data.LevelUp())
            {
                if (ChargePrice)
                {
                    // The price of the level just bought: the one shown and checked above.
                    data.priceData.ChargePrice(data.currentLevel - 1);
                }
                if (isUpgrade && upgradeType != UpgradeType.None)
                {
                    // The shared level table is what Start reads back through SetLevel, so it must
                    // follow every level-up.
                    ApplicationManager.instance.gameManager.incrementorManager.UpgradeLevels[upgradeType]++;
                }
                UpdatePrices();
                if (doIncrementAction != null)
                {
                    doIncrementAction();
                }
                ApplicationManager.instance.serverManager.UpgradeIncrementor(upgradeType, ApplicationManager.instance.serverManager.StandardCallback);
                //refresh that button at the end
                incrementorButton.CheckUpgrade(string.Empty);
            }
        }
    }


    //decrement without charging
    public void DecrementLevel()
    {
        // There is no lower bound here; callers must keep currentLevel in range.
        data.currentLevel--;
        data.UpdatePrice();
        UpdatePrices();
    }

    public void SetLevel(int _level)
    {
        if (data == null)
        {
            Init(baseData);
        }
        // The level is stored before UpdatePrice so prices are computed for the new level.
        data.currentLevel = _level;
        SetLevelText();
        data.UpdatePrice();
        UpdatePrices();
    }

    void SetLevelText()
    {
        if (LevelText)
        {
            if (levelTextWords.Count > 0)
            {
                List<string> newWords = new List<string>();
                foreach (string w in levelTextWords)
                {
                    newWords.Add(w);
                }
                // The number goes last so levelTextFormat can place it after the words.
                newWords.Add((data.currentLevel - offset + 1).ToString());
                LevelText.text = ApplicationManager.instance.gameManager.uiManager.GetLocalizedFormattedString(newWords, levelTextFormat, true);
            }
            else
            {
                LevelText.text = string.Format(levelTextFormat, UIManager.Capitalize(ApplicationManager.instance.localizationManager.GetLocalizedValue("level"), false), data.currentLevel - offset + 1);
            }

        }
    }

    public void UpdatePrices()
    {
        SetLevelText();
        if (PriceContainer)
        {
            // Walking backwards keeps child indices valid while old price entries are removed.
            for (int i = PriceContainer.childCount - 1; i >= 0; i--)
            {
                Destroy(PriceContainer.GetChild(i).gameObject);
            }
            foreach (ResourceType r in data.Price.Keys)
            {
                GameObject valueObject = Instantiate(ApplicationManager.instance.gameManager.resourceManager.ResourceValuePrefab);
                ResourceValue value = valueObject.GetComponent<ResourceValue>();
                value.SetResource(r, data.GetPrice(r));
                // Parenting with worldPositionStays false keeps the prefab's own scale instead of
                // fitting it to the container.
                valueObject.transform.SetParent(PriceContainer, false);//parent after so we don't zero scale
            }
        }
    }

    public virtual bool CanAfford()
    {
        // Returns false before Start or Init has built the runtime data.
        if (data == null)
        {
            return false;
        }
        return ApplicationManager.instance.gameManager.resourceManager.CanAfford(data.priceData, data.currentLevel);
    }

    public void ChargeCost()
    {
        data.priceData.ChargePrice(data.currentLevel);
    }
}
