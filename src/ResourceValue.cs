/*
 * Shows a resource icon with an amount formatted through displayFormat, so a format of x{0} with 5
 * shows x5. When SetDefault is on, Update applies the default type and amount once, on the first
 * frame the resource manager exists.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class ResourceValue : MonoBehaviour
{
    public TextMeshProUGUI valueText;
    public Image resourceImage;
    public ResourceType DefaultType;
    public int DefaultAmt;
    public bool SetDefault = false;
    private bool isInit = false;
    public string displayFormat = "{0}";
    void Update()
    {
        if(SetDefault)
        {
            if(isInit == false && ApplicationManager.instance.gameManager.resourceManager != null)
            {
                isInit = true;
                SetResource(DefaultType, DefaultAmt);
            }
        }
    }

    /// <summary>
    /// Replaces only the text with the localized max word; the icon stays as it was last set.
    /// </summary>
    public void StateMax()
    {
        valueText.text = UIManager.Capitalize(ApplicationManager.instance.localizationManager.GetLocalizedValue("max"), false);
    }
    public void SetAmount(int _amount)
    {
        SetResource(DefaultType, _amount);
    }
    public void SetResource(ResourceType type, int amount)
    {
        resourceImage.sprite = ApplicationManager.instance.gameManager.resourceManager.ResourceSprites[type];
        valueText.text = string.Format(displayFormat, amount.ToString());
    }
}
