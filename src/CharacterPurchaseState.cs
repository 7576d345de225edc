/*
 * Drives the character-select screen: it shows the highlighted character's name and price, with
 * either an equip or a buy button, and offers a 100-coin gift unlock of a random character. Start
 * registers this instance on CharacterSelectControl so that control can reach it, and OnDestroy
 * clears the link. Equipping, buying and gifting each set the back block first and then hand off
 * to CharacterSelectControl, Purchase or GameFlowManager. Closing plays the out animation and
 * waits before UIManager closes the state or opens the landing screen. Time on the screen is
 * measured from Start and sent to analytics when the popup closes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using LANTAVAN.Server;
using System;

public class CharacterPurchaseState : MonoBehaviour, UIState
{
	public Animator animator;
	public Button purchaseButton;
	public Button equipButton;
	public Text characterName;
	public Button giftButton;
	public GameObject giftInactive;
	public GameObject giftActive;
	public Text priceText;
	public Text collectionCoint;
	/// <summary>
	/// Set by UpdateCharacterInformation. Every button handler acts on this character.
	/// </summary>
	private Character _currentlySelectedCharacter;
	public GameObject removeAdsText;
	/// <summary>
	/// Set once a gift unlock starts and never cleared, so a second tap cannot debit another 100
	/// coins while this instance lives.
	/// </summary>
	private bool _pressed;
	private string stateName = "CharacterPurchaseState";
	private DateTime _timeEntered;

	public string StateName
	{
		get {return this.stateName;}
	}

	public GameObject StateObject
	{
		get {return this.gameObject;}
	}

	void Start ()
	{
		CharacterSelectControl.Instance.characterPurchaseState = this;
		UpdateCharacterInformation ();
		_timeEntered = DateTime.UtcNow;
		var curr = UserAssistant.LocalUser.currency;
		// The gift button is live only with at least 100 currency, which is the amount
		// UnlockWithGift debits.
		if (curr >= 100) {
			giftActive.SetActive (true);
			giftInactive.SetActive (false);
		} else {
			giftActive.SetActive (false);
			giftInactive.SetActive (true);
		}
		// When every character is owned, both gift variants are hidden regardless of currency.
		if (CharacterOwnership.Instance.AllCharactersOwned ()) {
			giftActive.SetActive (false);
			giftInactive.SetActive (false);
		}
		// The total shown is one less than the length of the characters array. For example, 3
		// owned with a 12-entry array shows "3/11".
		collectionCoint.text = UserAssistant.GetCharactersOwnedCount () + "/" + (CharacterSelectControl.Instance.characters.Length - 1);
		AudioHandler.Instance.soundFx.PlayOneShot (AudioHandler.Instance.menuWhoosh, AudioHandler.Instance.soundFxVolume);
		AchievementTriggers.UnlockCharacterUnlockAchievement ();
		if (UserAssistant.DisplayAds () == false)
		{
			removeAdsText.SetActive (false);
		}
	}

	void OnDestroy()
	{
		CharacterSelectControl.Instance.characterPurchaseState = null;
	}

	public void BeginState()
	{
		CharacterSelectControl.Instance.ShowCamera (true);
	}

	public void EndState()
	{
	}

	public void ClosePopUp()
	{
		// Measured from Start, not from BeginState.
		var secondSpent = (DateTime.UtcNow - this._timeEntered).TotalSeconds;
		BitAnalytics.Analytics.Event ("Time Spent In Character Select", (float)secondSpent);
		AudioHandler.Instance.soundFx.PlayOneShot (AudioHandler.Instance.menuWhoosh, AudioHandler.Instance.soundFxVolume);
		animator.SetTrigger ("CharacterOut");
		StartCoroutine (CloseCharacterSelect ());
	}

	public void UpdateCharacterInformation()
	{
		Character ch = CharacterSelectControl.Instance.ReturnActiveCharacterSelection ();
		characterName.text = ch.animalName;
		// The "random" entry counts as equippable even though it is never marked unlocked.
		if (ch.unlocked || ch.purchaseId == "random") {
			equipButton.gameObject.SetActive (true);
			purchaseButton.gameObject.SetActive (false);
		} else 
		{
			equipButton.gameObject.SetActive (false);
			purchaseButton.gameObject.SetActive (true);
		}
		_currentlySelectedCharacter = ch;
		priceText.text = Purchase.Instance.GetItemPrice (_currentlySelectedCharacter.purchaseId);
	}

	IEnumerator CloseCharacterSelect()
	{
		CharacterSelectControl.Instance.ShowCamera (false);
		AudioHandler.Instance.soundFx.PlayOneShot (AudioHandler.Instance.menuWhoosh, AudioHandler.Instance.soundFxVolume);
		// Gives the out animation 0.55 seconds before the state is removed.
		yield return new WaitForSeconds (0.55f);
		UIManager.Instance.CloseState ("CharacterPurchaseState");
	}

	IEnumerator AnimationDelayCloseCharacter()
	{
		CharacterSelectControl.Instance.ShowCamera (false);
		AudioHandler.Instance.soundFx.PlayOneShot (AudioHandler.Instance.menuWhoosh, AudioHandler.Instance.soundFxVolume);
		yield return new WaitForSeconds (0.45f);
		GameFlowManager.Instance.CheckCoinCap ();
		UIManager.Instance.Open ("LandingState");
	}

	public void CloseSelectCharacter()
	{
		UIManager.Instance.SetBackBlock ();
		AudioHandler.Instance.soundFx.PlayOneShot (AudioHandler.Instance.buttonClick, AudioHandler.Instance.soundFxVolume);
		animator.SetTrigger ("CharacterOut");
		StartCoroutine (AnimationDelayCloseCharacter ());
	}

	public void SelectCharacter()
	{
		UIManager.Instance.SetBackBlock ();
		AudioHandler.Instance.soundFx.PlayOneShot (AudioHandler.Instance.buttonClick, AudioHandler.Instance.soundFxVolume);
		BitAnalytics.Analytics.Event ("Select Character", _currentlySelectedCharacter.name, "Select Character");
		CharacterSelectControl.Instance.UpdateLastSelected ();
		// A locked character that is not the random entry falls through. The back block, click,
		// analytics and UpdateLastSelected still run, but nothing is equipped and the screen stays
		// open.
		if (_currentlySelectedCharacter.purchaseId == "random") 
		{
			CharacterSelectControl.Instance.spawnRandomCharacter = true;
			Debug.Log ("Should spwn random");
			CharacterSelectControl.Instance.ChangeGameCharacter (_currentlySelectedCharacter.id, true);
			CloseSelectCharacter ();
		} else if (_currentlySelectedCharacter.unlocked) {
			CharacterSelectControl.Instance.spawnRandomCharacter = false;
			AudioHandler.Instance.soundFx.PlayOneShot (_currentlySelectedCharacter.characterClip, AudioHandler.Instance.soundFxVolume);
			CharacterSelectControl.Instance.ChangeGameCharacter (_currentlySelectedCharacter.id, false);
			CloseSelectCharacter ();
		}
	}

	public void PurchaseCharacter()
	{
		UIManager.Instance.SetBackBlock ();
		AudioHandler.Instance.soundFx.PlayOneShot (AudioHandler.Instance.buttonClick, AudioHandler.Instance.soundFxVolume);
		Purchase.Instance.PurchaseItem (_currentlySelectedCharacter.purchaseId, (callback) => 
		{
			if(callback)
			{
				// On success, the bought character is granted through the gift popup. A paid
				// purchase also turns ads off if they are still showing.
				GameFlowManager.Instance.ServeGiftPopUp(GameFlowManager.GiftType.SpecifiedCharacter, _currentlySelectedCharacter.id);
				GameFlowManager.Instance.SetLinkGameServiceCheck();
				if(UserAssistant.DisplayAds())
				{
					UserAssistant.DisableAds(null);
				}
				BitAnalytics.Analytics.Event("Buy Character : Real Money", _currentlySelectedCharacter.name, "Purchase Successful");
			}
			else
			{
				// On failure, every state closes and the landing screen reopens with the
				// unavailable notice on top.
				Debug.Log("Purchase Failed");
				UIManager.Instance.CloseAllStates();
				UIManager.Instance.Open("LandingState");
				UIManager.Instance.OpenPopup("PurchaseUnavailablePopUp");
				BitAnalytics.Analytics.Event("Buy Character : Real Money", _currentlySelectedCharacter.name, "Purchase Failed");
			}
		});
	}

	public void UnlockWithGift()
	{
		
		// The back block and click run before the currency check, so they also happen with fewer
		// than 100 coins.
		UIManager.Instance.SetBackBlock();
		AudioHandler.Instance.soundFx.PlayOneShot (AudioHandler.Instance.buttonClick, AudioHandler.Instance.soundFxVolume);
		var curr = UserAssistant.LocalUser.currency;
		if (curr >= 100) 
		{
			if (this._pressed)
			{
				return;
			}
			this._pressed = true;
			BitAnalytics.Analytics.Event("Unlock with gift : Character Select Screen");
			UserAssistant.DebitCurrency(100, null);
			GameFlowManager.Instance.ServeGiftPopUp(GameFlowManager.GiftType.RandomCharacter);
		}

	}
}
