/*
 * Raises an incrementor's level from a button. It starts research instead when the incrementor has
 * a research duration. The enabled state follows affordability and is re-checked on start, on
 * enable and on each ReceivedResources event. The max-level check then overrides that state.
 */
using UnityEngine;
using UnityEngine.UI;

public class IncrementorButton : MonoBehaviour
{
    public Button btn;
    public Incrementor incrementor;
    /// <summary>
    /// Zero or less means no cap. Otherwise the button locks once currentLevel reaches maxLevel +
    /// 1; for example, maxLevel 5 locks at level 6.
    /// </summary>
    public int maxLevel;
    public TMPro.TextMeshProUGUI btnText;
    public bool ChargePrice = true;
    private string defaultText = string.Empty;

    // Start is called before the first frame update
    void Start()
    {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(Clicked);
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.ReceivedResources, CheckUpgrade);

        CheckUpgrade();
        CheckMaxLevel();
    }

    private void OnEnable()
    {
        CheckUpgrade();
        CheckMaxLevel();
    }

    public void CheckUpgrade(string resourceType = "") {
        // OnEnable runs before Start assigns btn, so that first call returns here unless btn was
        // set on the component.
        if(incrementor == null || btn == null) return;

        if (incrementor.CanAfford() == false)
        {
            btn.interactable = false;
        } else {
            btn.interactable = true;
        }
        // A button at its max level stays locked whatever is afforded.
        CheckMaxLevel();

    }

    private void CheckMaxLevel() {
        if(incrementor == null || incrementor.data == null) { return; }
        if (btnText == null) { return; }

        if (incrementor.data.currentLevel >= maxLevel + 1 && maxLevel > 0) {
            btn.interactable = false;
            btnText.text = UIManager.Capitalize(ApplicationManager.instance.localizationManager.GetLocalizedValue("max"), false);
            btnText.gameObject.GetComponent<LocalizedText>().enabled = false;
        }
    }

    private void Clicked() {
        // Same cap test as CheckMaxLevel, so a click at the cap does nothing, not even the sound.
        if (incrementor.data.currentLevel >= (maxLevel + 1) && maxLevel > 0) { return; }

        ApplicationManager.instance.audioManager.PlaySound(ApplicationManager.instance.audioManager.selectItemBlipAudioData);

        if (incrementor.researchDuration > 0) {
            incrementor.BeginResearch();
        } else {
            Increment();
        }
        // Re-checked after the level change so the button locks as soon as the cap is reached.
        CheckMaxLevel();
    }

    private void Increment() {
        incrementor.IncrementLevel(ChargePrice);
    }
}
