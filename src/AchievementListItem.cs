/*
 * Shows one achievement's name and description and checks each frame whether it has been earned;
 * once it has, the completed mark is shown and the check stops.
 */
using TMPro;
using UnityEngine;

public class AchievementListItem : MonoBehaviour {

	public GameObject completedMark;
	public TextMeshProUGUI labelText;
	public TextMeshProUGUI descriptionText;
	
	public AchievementEnum type;

	private bool isComplete;
	
	public void SetAchievementData(AchievementData data) {
		labelText.text = data.achievementName;
		descriptionText.text = data.description;
		type = data.type;
	}

	private void Update() {
		if (!isComplete) {
			
			if (ApplicationManager.instance.gameManager.achievementManager.EarnedAchievements.Contains(type)) {
				isComplete = true;
				completedMark.SetActive(true);
			}
		}
	}
}
