/*
 * Button that loads adminSceneName (default "Admin") in Single mode, which replaces the scenes
 * currently loaded.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LoadAdminScreenButton : MonoBehaviour
{
    private Button btn;

    public string adminSceneName = "Admin";

    void Start()
    {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(Clicked);
    }

    void Clicked()
    {
        SceneManager.LoadScene(adminSceneName, LoadSceneMode.Single);
    }

}
