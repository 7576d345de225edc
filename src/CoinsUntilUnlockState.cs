/*
 * Popup that offers the 100-coin random gift unlock when the player can afford it, and otherwise
 * shows how many coins remain. Start picks the panel from the current currency. Unlocking debits
 * 100 and hands off to GameFlowManager. Closing waits for the out animation before UIManager
 * removes the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
using LANTAVAN.Server;

public class CoinsUntilUnlockState : MonoBehaviour, UIState
{
	public Animator animator;
	private string stateName = "CoinsUntilUnlockState";
	private ObscuredInt _coinCount;
	public GameObject notEnoughObject;
	public Text textUntilunlock;
	public GameObject giftObjects;
	private bool _pressed;

	public string StateName
	{
		get {return this.stateName;}
	}

	public GameObject StateObject
	{
		get {return this.gameObject;}
	}

	public void Start ()
	{
		var curr = UserAssistant.LocalUser.currency;
		if (curr >= 100) {
			giftObjects.SetActive(true);
			notEnoughObject.SetActive (false);
		}
		else 
		{
			giftObjects.SetActive (false);
			notEnoughObject.SetActive (true);
			// For example, 99 coins gives 1 and the singular "Coin", while 40 coins gives 60
			// "Coins". The color tag renders the number yellow as rich text.
			int coinsUntil = 100 - UserAssistant.LocalUser.currency;
			if (coinsUntil == 1)
			{
				textUntilunlock.text = "<color=#ffff00ff>" + coinsUntil +  "  </color>Coin  TO  GO";
			}
			else
			{
				textUntilunlock.text =  "<color=#ffff00ff>" + coinsUntil + "  </color>Coins  TO  GO";
			}
		}
	}
	
	public void BeginState()
	{
	}
	
	public void EndState()
	{
		ClosePopup ();
	}
	
	public void ClosePopup()
	{
		animator.SetTrigger ("CoinsUnlockOut");
		StartCoroutine (CloseOptionsPopup ());
	}

	IEnumerator CloseOptionsPopup()
	{
		yield return new WaitForSeconds (0.45f);
		UIManager.Instance.ClosePopup (stateName);
	}

	public void UnlockRandomGift()
	{
		var curr = UserAssistant.LocalUser.currency;
		if (curr >= 100) 
		{
			// Unlike the character screen, this sets the back block only when the player can
			// afford the unlock.
			UIManager.Instance.SetBackBlock ();
			if (_pressed)
			{
				// Stops repeated taps from debiting twice.
				return;
			}
			BitAnalytics.Analytics.Event("Unlock with gift : Landing PopUp");
			this._pressed = true;
			AudioHandler.Instance.soundFx.PlayOneShot (AudioHandler.Instance.buttonClick, AudioHandler.Instance.soundFxVolume);
			UserAssistant.DebitCurrency(100, null);
			GameFlowManager.Instance.ServeGiftPopUp (GameFlowManager.GiftType.RandomCharacter);
		}
	}
}
