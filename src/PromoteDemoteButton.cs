using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Only toggles interactability; no click handler is attached here.
/// </summary>
public class PromoteDemoteButton : MonoBehaviour
{
    private Button btn;

    // Start is called before the first frame update
    void Start()
    {
        btn = GetComponent<Button>();
    }

    // Update is called once per frame
    void Update()
    {
        // Promoting or demoting needs at least two characters.
        if(ApplicationManager.instance.gameManager.playerManager.GetCharacters().Count <= 1) {
            btn.interactable = false;
        } else {
            btn.interactable = true;
        }
    }
}
