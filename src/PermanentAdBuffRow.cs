/*
 * Drives one row of a permanent reward list. SetData derives the remaining count, prices finishing
 * it at 100 gold per remaining step, hands that price to the finish button, and fills a localized
 * title, description and progress bar. SetVisible and SetComplete each switch between a pair of
 * panels so that only one panel of each pair is shown.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PermanentAdBuffRow : MonoBehaviour
{
    public Transform LockedPanel;
    public Transform VisiblePanel;

    public Image progressImage;
    public TextMeshProUGUI titleText;
    public TextMeshProUGUI descriptionText;
    public TextMeshProUGUI progressText;

    public ResourceValue FinishResourceCost;

    public int rewardCost;
    public int rewardProgress;

    public Transform CompletePanel;
    public Transform InCompletePanel;

    public CompleteAdRewardBonusButton finishButton;

    public PriceData finishPrice;

    public void SetData(string rewardText, int _rewardCost, int _rewardProgress)
    {
        rewardCost = _rewardCost;
        rewardProgress = _rewardProgress;
        int remaining = rewardCost - rewardProgress;
        // SetFinishPrice must run first because finishButton.SetData receives the new finishPrice:
        // a cost of 10 and progress of 7 leave 3 remaining, priced at 300 gold.
        SetFinishPrice(remaining * 100);

        finishButton.SetData(finishPrice, remaining);


        // Localization keys are built from rewardText, so a rewardText of X gives the title key
        // permAdReward_X_title.
        titleText.text = ApplicationManager.instance.localizationManager.GetLocalizedValue(string.Format("permAdReward_{0}_title", rewardText));
        descriptionText.text = ApplicationManager.instance.localizationManager.GetLocalizedValue(string.Format("permAdReward_{0}_description", rewardText));
        // Integer division would truncate to 0 or 1, hence the float cast; e.g. 7 of 10 fills to
        // 0.7.
        progressImage.fillAmount = (float)rewardProgress / rewardCost;
        progressText.text = string.Format("{0} / {1}", rewardProgress, rewardCost);
    }

    public void SetFinishPrice(int amount)
    {
        // Each call creates a fresh PriceData holding one gold entry with exponent 0 and no
        // per-level increase, and also updates the displayed gold cost.
        finishPrice = ScriptableObject.CreateInstance<PriceData>();
        finishPrice.Resources.Add(ResourceType.Gold);
        finishPrice.Prices.Add(amount);
        finishPrice.PriceExponents.Add(0);
        finishPrice.PricesPerLevel.Add(0);

        FinishResourceCost.SetResource(ResourceType.Gold, amount);
    }

    public void SetVisible(bool visible)
    {
        if (visible)
        {
            VisiblePanel.gameObject.SetActive(true);
            LockedPanel.gameObject.SetActive(false);
        }
        else
        {
            VisiblePanel.gameObject.SetActive(false);
            LockedPanel.gameObject.SetActive(true);
        }
    }

    public void SetComplete(bool complete)
    {
        if (complete)
        {
            CompletePanel.gameObject.SetActive(true);
            InCompletePanel.gameObject.SetActive(false);
        }
        else
        {
            CompletePanel.gameObject.SetActive(false);
            InCompletePanel.gameObject.SetActive(true);
        }
    }
}
