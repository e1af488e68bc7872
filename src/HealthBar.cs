using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Bar filled to the health left, as a fraction of the whole.
/// </summary>
public class HealthBar : MonoBehaviour
{
    public Image fillImage;

    public void SetHealth(float fraction)
    {
        fillImage.fillAmount = Mathf.Clamp01(fraction);
    }
}
