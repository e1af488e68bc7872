using UnityEngine;

/// <summary>
/// Holds an adBtn reference and has no behaviour of its own.
/// </summary>
public class OfferAdPanel : MonoBehaviour
{
    public UnityAdsButton adBtn;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
