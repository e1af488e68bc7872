using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Starts the prestige request; the gem reward shown is highestLevelReached / 10, rounded down by
/// integer division, e.g. level 47 gives 4.
/// </summary>
public class PrestigeButton : MonoBehaviour
{
    public Button btn;
    public ResourceValue reward;
    private bool isSet = false;

    // Start is called before the first frame update
    void Start()
    {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(Clicked);
        reward.SetResource(ResourceType.Gem, 0);
    }

    // Update is called once per frame
    void Update()
    {
        // The reward is computed only once, on the first Update, so later progress is not
        // reflected.
        if (isSet) { return; }
        btn.interactable = true;
        reward.SetResource(ResourceType.Gem, (ApplicationManager.instance.gameManager.locationManager.highestLevelReached / 10));
        isSet = true;
    }

    void Clicked()
    {
        ApplicationManager.instance.serverManager.Prestige();
    }
}
