using UnityEngine;

/// <summary>
/// Sets its own GameObject active state at start; the panel field is not read here.
/// </summary>
public class PlatformEnablePanel : MonoBehaviour
{
    public GameObject panel;
    public RuntimePlatform platform;
    public bool defaultEnabled = true;
    public bool shouldEnableOnPlatform = true;

    // Start is called before the first frame update
    void Start()
    {
        gameObject.SetActive(defaultEnabled);
        // The configured platform is compared with the platform the game is running on.
        if(Application.platform == platform)
        {
            gameObject.SetActive(shouldEnableOnPlatform);
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
