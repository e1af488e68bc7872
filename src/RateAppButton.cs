/*
 * On click, opens the store page at AndroidURL and records on the server that the player has rated
 * the app.
 */
using UnityEngine;
using UnityEngine.UI;

public class RateAppButton : MonoBehaviour {
	Button btn;

    string AndroidURL = "https://play.google.com/store/apps/details?id=YOUR_ANDROID_PACKAGE_ID";
    string AppleURL = "itms-apps://itunes.apple.com/app/idYOUR_APPLE_APP_ID";

	void Start () {
		btn = GetComponent<Button>();
		btn.onClick.AddListener(Clicked);
	}

	void Clicked() {
        Application.OpenURL(AndroidURL);

        Debug.Log("Rate App Clicked");
        ApplicationManager.instance.serverManager.SaveHasRatedApp();
	}

    void SetText() {
        
    }
}
