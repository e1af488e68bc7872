using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The program's root, kept across scenes: holds the services that outlive a scene and switches
/// between the Menu and Game scenes. A second one, made when the Menu scene loads again, removes
/// itself so the first stays the only instance.
/// </summary>
public class ApplicationManager : MonoBehaviour
{
    public static ApplicationManager instance;

    public ServerManager serverManager;
    public SaveManager saveManager;
    public AudioManager audioManager;
    public ListenerManager listenerManager;
    public LocalizationManager localizationManager;
    public FontManager fontManager;
    public ServerMessageManager serverMessageManager;
    public LocalServer localServer;

    // Set by the Game scene's GameManager when it wakes; null (destroyed) while in the menu.
    public GameManager gameManager;

    public bool isAuthenticated;

    void Awake()
    {
        if (instance != null && instance != this)
        {
            // Turned off first, so the copy's services never wake or start.
            gameObject.SetActive(false);
            Destroy(gameObject);
            return;
        }

        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void LoadGame()
    {
        SceneManager.LoadScene("Game", LoadSceneMode.Single);
    }

    public void LoadMenu()
    {
        SceneManager.LoadScene("Menu", LoadSceneMode.Single);
    }

    /// <summary>
    /// Loads the Game scene again, so every manager starts fresh and rereads the save.
    /// </summary>
    public void ReLoadGame()
    {
        SceneManager.LoadScene("Game", LoadSceneMode.Single);
    }
}
