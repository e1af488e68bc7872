/*
 * At start, copies the reward type into the ad button and builds the localized description from
 * the reward's words and format.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SetAdButtonDataButton : MonoBehaviour {
	public AdRewardData rewardData;
	public TextMeshProUGUI rewardDescriptionText;
	public UnityAdsButton adButton;

	void Start() {
		adButton.rewardType = rewardData.type;
		rewardDescriptionText.text = ApplicationManager.instance.gameManager.uiManager.GetLocalizedFormattedString(rewardData.descriptionWords, rewardData.descriptionFormat, true);
	}
}
