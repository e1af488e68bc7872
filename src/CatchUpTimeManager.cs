/*
 * Runs the game at high speed while a catch-up time budget lasts. Update applies catchUpSpeed to
 * Time.timeScale when active, and otherwise restores normal speed. Because Time.deltaTime is
 * scaled, the default budget of 300 × 100 = 30000 lasts 300 real seconds at speed 100. After the
 * time_unlimited purchase, the budget is no longer consumed.
 */
using Michsky.UI.ModernUIPack;
using UnityEngine;

public class CatchUpTimeManager : MonoBehaviour {

    public float catchUpTime;
    [Range(0, 100)]
    public float catchUpSpeed = 100;
    public float totalCatchUpTime;
    public bool activated;

    private bool timeUnlimited;

    // Use this for initialization
    void Start () {
        totalCatchUpTime = 300 * catchUpSpeed;
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.PurchaseGranted, CheckPurchase);
    }

    public void ToggleActive() {
        activated = !activated;
        // Toggling cannot switch the mode on once the budget is used up.
        if (catchUpTime <= 0) {
            activated = false;
        }
    }

    private void CheckPurchase() {
        if (ApplicationManager.instance.gameManager.iaPurchasingManager.PlayerOwnedPurchases.Contains(IAPurchasingManager.time_unlimited)) {
            timeUnlimited = true;
        }
    }

    // Update is called once per frame
    void Update () {
		// Until the game has started, timeScale is left unchanged.
		if (ApplicationManager.instance.gameManager.playerManager.GameStarted == false) {
            return;
        }
        if (activated) {
            if (catchUpTime > 0) {
                if (!timeUnlimited) {
                    catchUpTime -= Time.deltaTime;
                }
                Time.timeScale = catchUpSpeed;
                // Scaling the fixed step keeps the number of physics steps per real second the
                // same.
                Time.fixedDeltaTime = 0.02f * Time.timeScale;
            } else {
                activated = false;
            }
        } else {

            Time.timeScale = 1;
            Time.fixedDeltaTime = 0.02f * Time.timeScale;
        }
    }

    public void SetTime(float amt) {
        catchUpTime = amt;
    }

    public void FillTime() {
        catchUpTime = totalCatchUpTime;
    }



}
