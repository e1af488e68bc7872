using UnityEngine;
using Firebase.Messaging;

public class AppsflyerManager : MonoBehaviour {

	public string AndroidPackageName;
	public string AppleId;
	public string AppsFlyerDevKey;

	void Start () {
		// The dev key is passed both here and to init, and AppsFlyer needs the app id set before
		// init runs.
		AppsFlyer.setAppsFlyerKey (AppsFlyerDevKey);
		AppsFlyer.setAppID (AndroidPackageName);
		// Init
		AppsFlyer.init (AppsFlyerDevKey, "AppsFlyerTrackerCallbacks");
		// subscribe to receive callback upon token refresh:
		FirebaseMessaging.TokenReceived += OnTokenReceived;

	}

	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Each refreshed push token is forwarded so uninstalls can still be tracked after the token
	/// changes.
	/// </summary>
	private void OnTokenReceived(object sender, TokenReceivedEventArgs token) {
		AppsFlyer.updateServerUninstallToken (token.Token);
	}

}
