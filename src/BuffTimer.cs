/*
 * Shows a party buff's icon and a fill that goes from full to empty as the timer runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuffTimer : MonoBehaviour {
    public Image timerImage;
    public Image iconImage;

    public void SetData(PartyBuffData data) {
        iconImage.sprite = data.buffIcon;
    }

    public void SetTimer(float timer, float totalTime) {
        // A timer of 3 out of 10 gives a fill of 0.7.
        timerImage.fillAmount = 1 - (timer / totalTime);
    }
}
