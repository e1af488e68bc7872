using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows Panel when it is hidden and hides it when it is shown.
/// </summary>
public class TogglePanelButton : MonoBehaviour
{
    public Button btn;
    public Transform Panel;

    void Start()
    {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(Clicked);
    }

    void Clicked()
    {
        Panel.gameObject.SetActive(!Panel.gameObject.activeSelf);
    }
}
