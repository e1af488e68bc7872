/*
 * Shows the selected item's localized name in its quality colour, its offense and defense, and one
 * text line for each implicit and each rolled affix, built from prefabs under AffixListTransform.
 * Every SetSelectedItem first destroys the old affix lines and plays a selection sound, and
 * Refresh redraws the stored item. While an item swap runs, the name reads as loading and the
 * affix list and implicit text are hidden until the swap completes.
 */
using UnityEngine;
using TMPro;

public class ItemDisplay : MonoBehaviour
{
    public GameObject AffixPrefab;
    public GameObject AffixImplicitPrefab;

    public TextMeshProUGUI ItemNameText;
    public TextMeshProUGUI ImplicitText;

    public Transform AffixListTransform;

    ItemData itemData;

    void Start()
    {
        Clear();

        ApplicationManager.instance.listenerManager.StartListening(ListenerName.StartedItemSwap, StartedSwap);
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.CompletedItemSwap, CompletedSwap);
    }

    void StartedSwap()
    {
        // Only the name is replaced. CompletedSwap does not restore it, so the name shows again
        // only after a new SetSelectedItem or Refresh.
        ItemNameText.text = ApplicationManager.instance.localizationManager.GetLocalizedValue("loading");
        AffixListTransform.gameObject.SetActive(false);
        ImplicitText.gameObject.SetActive(false);
    }

    void CompletedSwap()
    {
        AffixListTransform.gameObject.SetActive(true);
        ImplicitText.gameObject.SetActive(true);
    }

    public void Refresh()
    {
        SetSelectedItem(itemData);
    }

    public void SetSelectedItem(ItemData _itemData)
    {
        itemData = _itemData;
        Clear();

        // The sound plays even for a null item and on Refresh.
        ApplicationManager.instance.audioManager.PlaySound(ApplicationManager.instance.audioManager.selectItemBlipAudioData);

        // Default colour, kept for the placeholder text when no item is given.
        ItemNameText.color = ApplicationManager.instance.gameManager.itemManager.QualityColors[0];
        if (itemData != null)
        {
            // Each name word is localized and capitalized, then placed into itemNameFormat by
            // position; for example, format "{0} {1}" with two words gives the two localized words
            // in that order.
            var localizedNames = new string[itemData.itemNameWords.Length];
            int i = 0;
            foreach(var word in itemData.itemNameWords)
            {
                localizedNames[i] = UIManager.Capitalize(ApplicationManager.instance.localizationManager.GetLocalizedValue(word), true);
                i++;
            }
            ItemNameText.text = string.Format(itemData.itemNameFormat, localizedNames);
            // Quality is 1-based, so quality 1 uses QualityColors[0], as does quality 0.
            ItemNameText.color = ApplicationManager.instance.gameManager.itemManager.QualityColors[Mathf.Max(itemData.Quality - 1, 0)];
            ImplicitText.text = $"{itemData.Offense} / {itemData.Defense}";
            ImplicitText.color = Color.white;

            // Implicits use their own prefab and are listed before the rolled affixes.
            foreach (var affix in itemData.implicitList)
            {
                var newAffix = Instantiate(AffixImplicitPrefab);
                CreateAffix(affix, newAffix);
            }
            foreach (var affix in itemData.affixList)
            {
                var newAffix = Instantiate(AffixPrefab);
                CreateAffix(affix, newAffix);
            }
        }
    }

    void CreateAffix(AffixData affix, GameObject affixObj)
    {
        // Parented first, with worldPositionStays false, so the line takes the list's layout.
        affixObj.transform.SetParent(AffixListTransform, false);
        TextMeshProUGUI text = affixObj.GetComponent<TextMeshProUGUI>();

        var localizedNames = new string[affix.statData.words.Length];
        int i = 0;
        foreach (var word in affix.statData.words)
        {
            localizedNames[i] = UIManager.Capitalize(ApplicationManager.instance.localizationManager.GetLocalizedValue(word), false);
            i++;
        }
        // The stat name is built from nameFormat and the localized words, then placed into
        // displayFormat as {1}, with rolledMaxValue as {0}.
        text.text = string.Format(affix.statData.displayFormat, affix.rolledMaxValue, string.Format(affix.statData.nameFormat, localizedNames));
    }

    public void Clear()
    {
        // Goes backwards so the indices stay valid. Destroy removes objects at the end of the
        // frame, so childCount does not change during the loop.
        for (int i = AffixListTransform.childCount - 1; i >= 0; i--)
        {
            Destroy(AffixListTransform.GetChild(i).gameObject);
        }

        ItemNameText.text = "Select an Item";
        ImplicitText.text = " ";
    }
}
