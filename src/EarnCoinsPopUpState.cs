/*
 * Popup that lets the player watch a video ad for a random coin reward, or shows a no-ads panel
 * when no ad is available. A finished ad serves the coin gift through GameFlowManager. Closing
 * waits for the out animation before UIManager removes the popup.
 */
using UnityEngine;
using System.Collections;
using LANTAVAN.Server;
using Ads;

public class EarnCoinsPopUpState : MonoBehaviour, UIState
{
	public Animator animator;
	private string stateName = "EarnCoinsPopUpState";
	private bool _pressed;
	public GameObject watchPanel;
	public GameObject watchText;
	public GameObject noAdsPanel;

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
		AudioHandler.Instance.soundFx.PlayOneShot (AudioHandler.Instance.menuWhoosh, AudioHandler.Instance.soundFxVolume);
	}
	
	public void EndState()
	{
		ClosePopup ();
	}

	public void ClosePopup()
	{
		animator.SetTrigger ("EarnCoinsOut");
		StartCoroutine (CloseOptionsPopup ());
	}

	IEnumerator CloseOptionsPopup()
	{
		yield return new WaitForSeconds (0.45f);
		UIManager.Instance.ClosePopup (stateName);
	}

	public void EarnCoinsClaim()
	{
		// The back block, analytics event and whoosh run before the guard, so they repeat on every
		// tap.
		UIManager.Instance.SetBackBlock ();
		BitAnalytics.Analytics.Event ("Watch Advertisement For Currency Press");
		AudioHandler.Instance.soundFx.PlayOneShot (AudioHandler.Instance.menuWhoosh, AudioHandler.Instance.soundFxVolume);
		if (_pressed) {
			return;
		}
		if(AdVendor.Video.IsAvailable())
		{
			// Flags the ad as playing before it is shown.
			GameFlowManager.Instance.isWatchingAd = true;
			AdVendor.Video.ShowAd((result) => 
				{
					if(result == AdResult.Finished)
					{
						GameFlowManager.Instance.ServeGiftPopUp (GameFlowManager.GiftType.RandomCoins);
						// The guard is set only after an ad finishes, so a skipped or failed ad
						// leaves the button usable.
						_pressed = true;
						BitAnalytics.Analytics.Event ("Watch Advertisement For Currency Successful");
					}
				}, true);
		}
		else
		{
			BitAnalytics.Analytics.Event ("Watch Advertisement For Currency Unavailable");
			// Swaps the watch panel for the no-ads panel.
			watchPanel.SetActive (false);
			watchText.SetActive (false);
			noAdsPanel.SetActive (true);
		}
	}
}
