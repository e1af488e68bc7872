/*
 * Reparents the UI manager's inventory panel under a chosen destination when this button is
 * clicked; passing false to SetParent keeps the panel's local position, rotation and scale instead
 * of its world placement.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoveInventoryPanel : MonoBehaviour
{
    public Button btn;
    Transform target;
    public Transform destination;
    // Start is called before the first frame update
    void Start()
    {
        target = ApplicationManager.instance.gameManager.uiManager.InventoryPanel.transform;
        if (btn == null)
        {
            btn = GetComponent<Button>();
        }
        btn.onClick.AddListener(Clicked);
    }

    void Clicked()
    {
        target.SetParent(destination, false);
    }
}
