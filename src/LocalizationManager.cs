using System.Collections.Generic;
using System.IO;
using UnityEngine;
using TMPro;

/// <summary>
/// Looks up text by key in the language picked in LanguageDropdown. Each language is a JSON file in
/// LocalizationData's format under StreamingAssets, listed in languageFiles in dropdown order.
/// </summary>
public class LocalizationManager : MonoBehaviour
{
    public TMP_Dropdown LanguageDropdown;
    public List<string> languageFiles = new List<string> { "localizedText_en.json" };
    public int currentLanguageIndex;
    public string missingTextString = "Localized text not found";

    private Dictionary<string, string> localizedText = new Dictionary<string, string>();

    void Start()
    {
        LanguageDropdown.onValueChanged.AddListener(LanguageChanged);
        LoadLocalizedText();
    }

    /// <summary>
    /// Reads the file of the language the dropdown shows, replacing every text, then tells the
    /// listeners so shown texts and fonts are set again.
    /// </summary>
    public void LoadLocalizedText()
    {
        currentLanguageIndex = LanguageDropdown.value;
        localizedText = new Dictionary<string, string>();

        string filePath = Path.Combine(Application.streamingAssetsPath, languageFiles[currentLanguageIndex]);
        if (File.Exists(filePath))
        {
            LocalizationData loadedData = JsonUtility.FromJson<LocalizationData>(File.ReadAllText(filePath));
            foreach (LocalizationItem item in loadedData.items)
            {
                localizedText[item.key] = item.value;
            }
        }
        else
        {
            Debug.LogError("Cannot find localization file " + filePath);
        }

        ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.LoadedLanguage);
    }

    public string GetLocalizedValue(string key)
    {
        if (key != null && localizedText.ContainsKey(key))
        {
            return localizedText[key];
        }
        return missingTextString;
    }

    /// <summary>
    /// A language picked by the player is shown at once and kept with the other options.
    /// </summary>
    void LanguageChanged(int index)
    {
        LoadLocalizedText();
        ApplicationManager.instance.serverManager.SaveOptions();
    }
}
