using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the image while more content lies below the visible part.
/// </summary>
public class ScrollIndicator : MonoBehaviour
{
    public RectTransform ContentArea;
    public int contentHeight;
    Image img;
    // Start is called before the first frame update
    void Start()
    {
        img = GetComponent<Image>();   
    }

    // Update is called once per frame
    void Update()
    {
        // contentHeight is the visible height; the image shows while the remaining height beyond
        // the scroll offset exceeds it.
        if (ContentArea.rect.height - ContentArea.transform.localPosition.y > contentHeight)
        {
            img.enabled = true;
        }
        else
        {
            img.enabled = false;
        }
    }
}
