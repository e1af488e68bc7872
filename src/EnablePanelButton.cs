/*
 * Plays the select blip and sets Panel active to the enable flag, so the same component can open a
 * panel (true) or close one (false).
 */
using UnityEngine;
using UnityEngine.UI;

public class EnablePanelButton : MonoBehaviour
{
    public Button btn;
    public Transform Panel;
    public bool enable = true;
    float timeToRun = 1f;
    float timer;
    Vector2 finalPos;

    // Start is called before the first frame update
    void Start()
    {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(Clicked);
    }
    
    
    void Clicked()
    {
        ApplicationManager.instance.audioManager.PlaySound(ApplicationManager.instance.audioManager.selectItemBlipAudioData);
        Panel.gameObject.SetActive(enable);
    }
}
