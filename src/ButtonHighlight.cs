/*
 * Spawns OnPrefab as a hidden child in Start and shows or hides it through Enable and Disable,
 * which only work once Start has created it.
 */
using UnityEngine;

public class ButtonHighlight : MonoBehaviour
{
    public GameObject OnPrefab;
    GameObject OnInstance;

    // Start is called before the first frame update
    void Start()
    {
        OnInstance = Instantiate(OnPrefab, transform);
        OnInstance.SetActive(false);
    }

    public void Disable()
    {
        OnInstance.SetActive(false);
    }

    public void Enable()
    {
        OnInstance.SetActive(true);
    }
}
