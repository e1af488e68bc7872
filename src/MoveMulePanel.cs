/*
 * Reparents the UI manager's mule transform under the destination when the button is clicked,
 * skipping the move if either transform is null; the local position, rotation and scale are kept.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoveMulePanel : MonoBehaviour
{
    public Button btn;
    Transform target;
    public Transform destination;
    // Start is called before the first frame update
    void Start()
    {
        target = ApplicationManager.instance.gameManager.uiManager.MuleTransform;
        if (btn == null)
        {
            btn = GetComponent<Button>();
        }
        btn.onClick.AddListener(Clicked);
    }

    void Clicked()
    {
        if(target!=null && destination != null)
            target.SetParent(destination, false);
    }
}
