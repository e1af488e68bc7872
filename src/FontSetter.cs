/*
 * Keeps a TextMeshPro field's font, size and, optionally, its width in step with the selected font
 * and language. Start fills in missing references, caches the authored width and font size,
 * subscribes SetFont to the font-changed and language-loaded events, and applies it once. SetFont
 * always rebuilds from those cached values, so repeated calls do not stack offsets.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class FontSetter : MonoBehaviour
{
    public TextMeshProUGUI textField;
    public GameObject widthObject;
    float initialWidth;
    float initialFontSize;
    
    /// <summary>
    /// Both lists are indexed by the localization manager's current language index; an entry of 0
    /// or a missing entry adds nothing.
    /// </summary>
    public List<float> languageSpecificFontSizes = new List<float>();
    public List<float> languageSpecificWidth = new List<float>();

    public bool isMainFont = true;

    void Start()
    {
        if (widthObject == null)
        {
            widthObject = gameObject;
        }
        if (textField == null)
        {
            textField = GetComponent<TextMeshProUGUI>();
        }
            
        // Captured before the first SetFont so a later language without a width entry can restore
        // the authored width.
        initialWidth = widthObject.GetComponent<RectTransform>().rect.width;
        initialFontSize = textField.fontSize;
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.FontChanged, SetFont);
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.LoadedLanguage, SetFont);
        SetFont();
    }
    void SetFont()
    {
        if(isMainFont)
            textField.font = ApplicationManager.instance.fontManager.CurrentFont.MainAsset;
        else
            textField.font = ApplicationManager.instance.fontManager.CurrentFont.PlainAsset;

        textField.fontSize = initialFontSize + ApplicationManager.instance.fontManager.CurrentFont.sizeMod;

        // The size is the initial size plus the font's sizeMod plus a positive language entry: 24
        // + 2 + 4 gives 30, while an entry of 0 gives 26.
        if(languageSpecificFontSizes.Count > ApplicationManager.instance.localizationManager.currentLanguageIndex && languageSpecificFontSizes[ApplicationManager.instance.localizationManager.currentLanguageIndex] > 0)
        {
            textField.fontSize = initialFontSize + ApplicationManager.instance.fontManager.CurrentFont.sizeMod + languageSpecificFontSizes[ApplicationManager.instance.localizationManager.currentLanguageIndex];
        }
        else
        {
            textField.fontSize = initialFontSize + ApplicationManager.instance.fontManager.CurrentFont.sizeMod;
        }

        // An empty width list leaves the width untouched; otherwise a positive entry sets the
        // width and anything else restores the initial one.
        if(languageSpecificWidth.Count>0)
        {
            if (languageSpecificWidth.Count > ApplicationManager.instance.localizationManager.currentLanguageIndex && languageSpecificWidth[ApplicationManager.instance.localizationManager.currentLanguageIndex] > 0)
            {
                widthObject.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, languageSpecificWidth[ApplicationManager.instance.localizationManager.currentLanguageIndex]);
            }
            else
            {
                widthObject.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, initialWidth);
            }
        }
    }
}
