using UnityEngine;
using UnityEngine.UI;

public class PayloadButton : MonoBehaviour
{
    private Button btn;
    public AbilityData ability;

    // Start is called before the first frame update
    void Start()
    {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(Clicked);
    }

    /// <summary>
    /// Sets the player's current god-hand ability; nothing is cast here.
    /// </summary>
    void Clicked()
    {
        ApplicationManager.instance.gameManager.playerManager.currentGodHand = ability;
    }
}
