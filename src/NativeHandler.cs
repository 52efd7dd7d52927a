/*
 * Forwards ad, link and exit requests to a native Android class through static calls, and receives
 * messages back from the native side. The class handle is created once in Start, only on Android;
 * on other platforms it stays null, so every request does nothing. The handle is static, so it is
 * kept for later instances.
 */
using UnityEngine;

public class NativeHandler : MonoBehaviour
{

	public GameObject btnUpdateGame;

	//		ANDROID
	private static	AndroidJavaClass		nativeHandlerClass;
	// Use this for initialization
	void Start () {
		if(Application.platform == RuntimePlatform.Android) {
			if(nativeHandlerClass == null) {
				nativeHandlerClass = new AndroidJavaClass("com.ixmelix.unity.NativeHandler");
			}
		}
	}

	public void showBannerAd() {
		if( nativeHandlerClass != null) {
			nativeHandlerClass.CallStatic("showBannerAd");
		}
	}

	public void hideBannerAd() {
		if( nativeHandlerClass != null) {
			nativeHandlerClass.CallStatic("hideBannerAd");
		}
	}

	public void showInterstitial() {
		if( nativeHandlerClass != null) {
			nativeHandlerClass.CallStatic("showInterstitial");
		}
	}

	public void goToUrl( string url ) {
		if( nativeHandlerClass != null) {
			nativeHandlerClass.CallStatic("goToUrl",url);
		}
	}

	public void goToMoreApps() {
		if( nativeHandlerClass != null) {
			nativeHandlerClass.CallStatic("goToMoreApps");
		}
	}

	public void exitGame() {
		if( nativeHandlerClass != null) {
			nativeHandlerClass.CallStatic("exitGame");
		}
	}

	//messages from the native code

	public void OnUpdateAvailable( string message) {
		if( btnUpdateGame != null) {
			btnUpdateGame.SetActive( true );
		}
	}
}
