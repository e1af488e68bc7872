/*
 * Moves an assigned target transform under a destination on a button click, keeping its local
 * placement. The select sound plays on every click, even when a null target or destination leaves
 * nothing to move.
 */
using UnityEngine;
using UnityEngine.UI;

public class MovePanel : MonoBehaviour
{
    public Button btn;
    public Transform target;
    public Transform destination;
    // Start is called before the first frame update
    void Start()
    {
        if(btn==null)
        {
            btn = GetComponent<Button>();
        }
        btn.onClick.AddListener(Clicked);
    }

    void Clicked()
    {
        ApplicationManager.instance.audioManager.PlaySound(ApplicationManager.instance.audioManager.selectItemBlipAudioData);
        if(target!=null && destination != null)
            target.SetParent(destination, false);
    }
}
