// Stands in for the ad SDK's wrapper: no ad is shown, the call is only printed.
using UnityEngine;

public class AdmodControl : MonoBehaviour {
	public static AdmodControl instance;

	void Awake(){
		instance = this;
	}

	public void ShowAds(){
		print("an ad would show here");
	}
}
