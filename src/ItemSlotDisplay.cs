/*
 * Shows an item's icon and quality colour in a slot. Refresh re-applies the stored item after
 * something else has changed it, such as its quality. The child icon and background are looked up
 * once in Awake, so SetItemData and ClearItem depend on Awake having run.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemSlotDisplay : MonoBehaviour
{
    private Button btn;
    public ItemData itemData;
    public Image ItemIcon;
    public RawImage ItemQualityBackground;

    void Awake()
    {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(Selected);

        ItemIcon = transform.Find("ItemIcon").GetComponent<Image>();
        
        ItemQualityBackground = transform.Find("itemQualityBackground").GetComponent<RawImage>();
    }

    public void Refresh()
    {
        SetItemData(itemData);
    }

    public void SetItemData(ItemData _itemData)
    {
        itemData = _itemData;

        // A null item is stored but the icon and background keep their old look; ClearItem is what
        // hides them.
        if(itemData == null) { return; }

        ItemIcon.enabled = true;
        ItemQualityBackground.enabled = true;
        ItemIcon.sprite = itemData.icon;
        // Quality 0, or a quality past the last colour, takes the first colour.
        if (itemData.Quality > 0 && ApplicationManager.instance.gameManager.itemManager.QualityColors.Count > itemData.Quality - 1)
        {
            ItemQualityBackground.color = ApplicationManager.instance.gameManager.itemManager.QualityColors[itemData.Quality - 1];
        }
        else if (ApplicationManager.instance.gameManager.itemManager.QualityColors.Count > 0)
        {
            ItemQualityBackground.color = ApplicationManager.instance.gameManager.itemManager.QualityColors[0];
        }
    }

    public void ClearItem()
    {
        ItemIcon.enabled = false;
        ItemIcon.sprite = null;
        ItemQualityBackground.enabled = false;
        itemData = null;
    }

    /// <summary>
    /// The click is registered in Awake but this handler does nothing.
    /// </summary>
    public void Selected()
    {
        
    }

}
