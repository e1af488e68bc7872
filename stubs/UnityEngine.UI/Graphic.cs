// Stand-in for the Unity engine's UI graphics (headless, nothing drawn): Graphic, Image, RawImage, Text, and the
// layout component the code toggles.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;

        public virtual Color color { get => m_Color; set => m_Color = value; }
        public RectTransform rectTransform => (RectTransform)transform;
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] float m_FillAmount = 1f;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
    }

    public class RawImage : MaskableGraphic { }

    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = "";

        // null reads back as "", as in Unity.
        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
    }

    public class ContentSizeFitter : UIBehaviour { }
}
