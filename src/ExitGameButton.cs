using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Quits the application; the Unity editor and some platforms ignore this call.
/// </summary>
public class ExitGameButton : MonoBehaviour
{
    private Button btn;

    // Start is called before the first frame update
    void Start()
    {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(Clicked);
    }

    void Clicked()
    {
        Application.Quit();
    }
}
