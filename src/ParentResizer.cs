using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sizes the parent's height to this object's height each time it is enabled.
/// </summary>
public class ParentResizer : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
    }
    
    void OnEnable()
    {
        RectTransform parent = transform.parent.GetComponent<RectTransform>();
        Rect rect = gameObject.GetComponent<RectTransform>().rect;
        // Width delta is forced to 0, so the parent keeps its anchored width.
        parent.sizeDelta = new Vector2(0, rect.size.y);
    }
}
