using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the main menu buttons again when leaving a building.
/// </summary>
public class ExitBuildingButton : MonoBehaviour
{
    Button btn;
    // Start is called before the first frame update
    void Start()
    {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(Clicked);
    }

    void Clicked()
    {
        ApplicationManager.instance.gameManager.buildingManager.MainMenuButtonsWrap.gameObject.SetActive(true);
    }
}
