/*
 * Popup that grants a free random coin gift once per instance. Closing plays the out animation and
 * waits before UIManager removes it.
 */
using UnityEngine;
using System.Collections;
using LANTAVAN.Server;

public class FreeGiftPopUpState : MonoBehaviour, UIState
{
	public Animator animator;
	private string stateName = "FreeGiftPopUpState";
	private bool _pressed;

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
		// Uses the same trigger name as the earn-coins popup, so this animator must define it too.
		animator.SetTrigger ("EarnCoinsOut");
		StartCoroutine (CloseOptionsPopup ());
	}

	IEnumerator CloseOptionsPopup()
	{
		yield return new WaitForSeconds (0.45f);
		UIManager.Instance.ClosePopup (stateName);
	}

	public void ClaimFreeGift()
	{	
		if (_pressed) {
			return;
		} 
		// Set before the gift is served, so repeated taps cannot claim it twice.
		_pressed = true;
		UIManager.Instance.SetBackBlock ();
		GameFlowManager.Instance.ServeGiftPopUp (GameFlowManager.GiftType.RandomCoins);
	}
}
