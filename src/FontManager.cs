using System.Collections.Generic;
using UnityEngine;
using TMPro;

/// <summary>
/// The font picked in FontSelectionDropDown, from Fonts in dropdown order.
/// </summary>
public class FontManager : MonoBehaviour
{
    public List<FontData> Fonts;
    public TMP_Dropdown FontSelectionDropDown;

    public FontData CurrentFont
    {
        get
        {
            return Fonts[FontSelectionDropDown.value];
        }
    }

    void Start()
    {
        FontSelectionDropDown.onValueChanged.AddListener(FontChanged);
    }

    /// <summary>
    /// Runs for the player's pick and for the saved option set after login; either way the texts
    /// take the new font and the options are saved.
    /// </summary>
    void FontChanged(int index)
    {
        ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.FontChanged);
        ApplicationManager.instance.serverManager.SaveOptions();
    }
}
