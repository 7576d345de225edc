/*
 * Cross-promotion popup whose prefab flags choose which store listing it advertises. GoToPromoLink
 * logs an analytics event and opens the store URL for each flag that is set, then closes the
 * popup. Closing plays the out animation, waits, runs the coin-cap check and closes the popup
 * under the name tied to each set flag.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class CrossPromoPopUpState : MonoBehaviour, UIState
{
	public Animator animator;
	private string stateName = "CrossPromoState";
	public bool MMR;
	public bool ForestHome;
	public bool WRT;
	public bool HammerTime;

	void Start ()
	{
	
	}

	public string StateName
	{
		get {return this.stateName;}
	}

	public GameObject StateObject
	{
		get {return this.gameObject;}
	}


	
	public void BeginState()
	{
	}
	
	public void EndState()
	{
	}

	public void GoToPromoLink()
	{
		// The checks are independent, so two set flags would open two links.
		if (MMR == true) {
			BitAnalytics.Analytics.Event ("Go To Cross Promo", "Mini Motor Racing", "Gone To URL");
			Application.OpenURL ("https://play.google.com/store/apps/details?id=com.lanvavia.minimoto");
		}
		if (ForestHome == true) {
			BitAnalytics.Analytics.Event ("Go To Cross Promo", "Forest Home", "Gone To URL");
			Application.OpenURL ("https://play.google.com/store/apps/details?id=com.lanvavia.foresthome");
		}
		if (WRT) 
		{
			BitAnalytics.Analytics.Event ("Go To Cross Promo", "Mini Motor Racing WRT", "Gone To URL");
			Application.OpenURL ("https://play.google.com/store/apps/details?id=com.lanvavia.wrt");
		}
		if (HammerTime) 
		{
			BitAnalytics.Analytics.Event ("Go To Cross Promo", "Hammertime", "Gone To URL");
			Application.OpenURL ("https://play.google.com/store/apps/details?id=com.lanvavia.hammertime");
		}
		ClosePopup ();
	}

	public void ClosePopup()
	{
		AudioHandler.Instance.soundFx.PlayOneShot (AudioHandler.Instance.buttonClick, AudioHandler.Instance.soundFxVolume);
		AudioHandler.Instance.soundFx.PlayOneShot (AudioHandler.Instance.menuWhoosh, AudioHandler.Instance.soundFxVolume);
		animator.SetTrigger ("CrossPromoOut");
		StartCoroutine (DelayClose ());
	}
	
	IEnumerator DelayClose()
	{
		// Waits for the out animation before closing.
		yield return new WaitForSeconds (0.65f);
		GameFlowManager.Instance.CheckCoinCap();
		// The popup is closed by a flag-specific name rather than by stateName. The flags must
		// therefore match the name the popup was opened under.
		if (MMR == true) {
			UIManager.Instance.ClosePopup ("MMRCrossPromoPopUpState");
		} 
		if (WRT) 
		{
			UIManager.Instance.ClosePopup ("WRTCrossPromoPopUpState");
		}
		if (ForestHome) {
			UIManager.Instance.ClosePopup ("ForestHomeCrossPromoPopUpState");
		}
		if (HammerTime) 
		{
			UIManager.Instance.ClosePopup ("HammerTimeCrossPromoPopUpState");
		}
	}
}
