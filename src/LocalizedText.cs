using UnityEngine;
using TMPro;

/// <summary>
/// Puts the localized text of key into the text component on this object when it is shown and
/// whenever a language loads. Disabled, it leaves the text to whoever writes it.
/// </summary>
public class LocalizedText : MonoBehaviour
{
    public string key;

    void Awake()
    {
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.LoadedLanguage, SetText);
    }

    void OnEnable()
    {
        SetText();
    }

    void SetText()
    {
        if (!enabled)
        {
            return;
        }
        GetComponent<TextMeshProUGUI>().text = ApplicationManager.instance.localizationManager.GetLocalizedValue(key);
    }
}
