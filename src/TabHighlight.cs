using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A strip of tabs of which one is selected: currentIndex, highlighted through the ButtonHighlight
/// on each tab. Clicking a tab selects it; the tab is looked up when clicked, since Tabs can be
/// reordered.
/// </summary>
public class TabHighlight : MonoBehaviour
{
    public List<GameObject> Tabs;
    public int currentIndex;

    void Start()
    {
        foreach (GameObject tab in Tabs)
        {
            Button tabButton = tab.GetComponent<Button>();
            if (tabButton != null)
            {
                GameObject clickedTab = tab;
                tabButton.onClick.AddListener(() => SetActiveTab(Tabs.IndexOf(clickedTab)));
            }
        }
    }

    public void SetActiveTab(int index)
    {
        currentIndex = index;
        for (int i = 0; i < Tabs.Count; i++)
        {
            ButtonHighlight highlight = Tabs[i].GetComponent<ButtonHighlight>();
            if (highlight == null)
            {
                continue;
            }
            if (i == index)
            {
                highlight.Enable();
            }
            else
            {
                highlight.Disable();
            }
        }
    }
}
