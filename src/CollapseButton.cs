/*
 * Collapses and expands the parent panel. The parent's height at Start becomes the open height.
 * Closing shrinks the parent to collapsedHeight and squashes the Content child to zero vertical
 * scale, and opening restores both. isOpen chooses the starting state and is flipped by each click
 * after the matching Open or Close.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;


public class CollapseButton : MonoBehaviour
{
    private Button btn;
    RectTransform parentRect;
    public bool isOpen;
    public float collapsedHeight = 35f;
    float contentHeight;
    RectTransform contentRect;
    // Start is called before the first frame update
    void Start()
    {
        btn = transform.Find("Button").GetComponent<Button>();
        btn.onClick.AddListener(toggle);

        parentRect = transform.parent.GetComponent<RectTransform>();
        // Read once here and reused by every Open, so the open height is whatever layout gave the
        // parent when Start ran.
        contentHeight = parentRect.rect.height;

        contentRect = transform.parent.Find("Content").gameObject.GetComponent<RectTransform>();

        if (isOpen)
        {
            Open();
        }
        else
        {
            Close();
        }
    }

    void toggle()
    {
        ApplicationManager.instance.audioManager.PlaySound(ApplicationManager.instance.audioManager.selectItemBlipAudioData);
        if(!isOpen)
        {
            Open();
            
        }
        else
        {
            Close();
        }
        // Open and Close leave isOpen alone, so calling them directly from outside does not update
        // it; only this toggle keeps the flag in step.
        isOpen = !isOpen;
    }

    public void Open()
    {
        parentRect = transform.parent.GetComponent<RectTransform>();
        contentRect = transform.parent.Find("Content").gameObject.GetComponent<RectTransform>();

        // The fitter is switched on when opening and off when closing, so it does not resize the
        // parent away from the fixed collapsed height.
        ContentSizeFitter sizeFitter = parentRect.gameObject.GetComponent<ContentSizeFitter>();
        if(sizeFitter != null)
        {
            sizeFitter.enabled = true;
        }

        parentRect.sizeDelta = new Vector2(0f, contentHeight);
        contentRect.localScale = new Vector3(1f, 1f, 1f);
    }

    public void Close()
    {
        parentRect = transform.parent.GetComponent<RectTransform>();
        contentRect = transform.parent.Find("Content").gameObject.GetComponent<RectTransform>();

        ContentSizeFitter sizeFitter = parentRect.gameObject.GetComponent<ContentSizeFitter>();
        if (sizeFitter != null)
        {
            sizeFitter.enabled = false;
        }

        parentRect.sizeDelta = new Vector2(0f, collapsedHeight);
        // A y scale of 0 hides the content while leaving its objects active.
        contentRect.localScale = new Vector3(1f, 0f, 1f);
    }
}
