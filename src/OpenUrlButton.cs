/*
 * Opens the URL field through Application.OpenURL when clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class OpenUrlButton : MonoBehaviour
{
    public string URL;
    private Button btn;

    void Start()
    {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(Clicked);
    }

    void Clicked()
    {
        Application.OpenURL(URL);
    }
}
