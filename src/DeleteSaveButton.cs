/*
 * Clears all save data through the server manager on click, then on the next frame loads the menu
 * and hides the confirmation panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class DeleteSaveButton : MonoBehaviour
{
    Button btn;
    bool clicked;
    public Transform confirmPanel;

    // Start is called before the first frame update
    void Start()
    {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(Clicked);
    }

    void Update()
    {
        // The flag defers the menu load and panel hide to Update, one frame after the clear call;
        // it is reset, so this runs once per click.
        if (clicked)
        {
            ApplicationManager.instance.LoadMenu();
            confirmPanel.gameObject.SetActive(false);
            clicked = false;
        }
    }

    void Clicked()
    {
        ApplicationManager.instance.serverManager.ClearAllSaveData();
        clicked = true;
    }
}
