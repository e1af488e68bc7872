/*
 * Shows one character class in the creation screen. At start the button shows the class portrait.
 * A click fills the shared preview image and texts, hands the class to the finalize button, and
 * records this button's position among its siblings.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SelectPortraitButton : MonoBehaviour {
    public Button btn;

    public Sprite sprite;

    public Image TargetDisplayImage;
    public TextMeshProUGUI targetDisplayText;
    public TextMeshProUGUI NameText;
    public TextMeshProUGUI AttributeText;
    public TextMeshProUGUI DescriptionText;

    public FinalizeCharacterButton finalizeButton;
    public ClassCharacter classData;

	void Start () {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(Clicked);

        this.GetComponent<Image>().sprite = classData.Portrait;
    }

	public void Clicked() {
        ApplicationManager.instance.audioManager.PlaySound(ApplicationManager.instance.audioManager.selectItemBlipAudioData);

        // The sibling index identifies which portrait was last picked, so reordering the portrait
        // buttons changes the stored value.
        ApplicationManager.instance.gameManager.uiManager.lastSelectedPortrait = transform.GetSiblingIndex();
        TargetDisplayImage.sprite = classData.Portrait;
        targetDisplayText.text = classData.Name;

		finalizeButton.classData = classData;

        NameText.text = classData.Name;
        // For example, a BaseStat of Strength shows "+5 Strength".
        AttributeText.text = string.Format("+5 {0}", classData.BaseStat.ToString());
        DescriptionText.text = ApplicationManager.instance.localizationManager.GetLocalizedValue(classData.descriptionKey);
    }
}
