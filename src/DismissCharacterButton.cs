/*
 * Opens a confirmation window for dismissing the shown character. Each frame the button is
 * disabled while that character's fightIndex is 0 and enabled otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class DismissCharacterButton : MonoBehaviour
{
    public GameObject ConfirmWindow;
    Button btn;

    // Start is called before the first frame update
    void Start()
    {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(Clicked);
    }

    // Update is called once per frame
    void Update()
    {
        // When no character is shown, the button keeps its last interactable state.
        if(ApplicationManager.instance.gameManager.uiManager.CurrentShownCharacter != null)
        {
            if(ApplicationManager.instance.gameManager.uiManager.CurrentShownCharacter.characterData.fightIndex == 0)
            {
                btn.interactable = false;
            }
            else
            {
                btn.interactable = true;
            }
        }
    }

    void Clicked()
    {
        ConfirmWindow.SetActive(true);
    }
}
