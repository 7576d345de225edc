/*
 * Timed-gift popup. Start asks TimedGift whether the gift is unlocked and shows either the claim
 * view or a countdown text, which is set once and not refreshed here. ClaimGift logs the tier,
 * claims through TimedGift and has GameFlowManager serve the coin gift popup. Closing plays
 * TimedGiftOut and removes the popup after 0.55 s.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class TimedGiftPopUpState : MonoBehaviour, UIState {

    public Animator animator;

    public Text giftTimeText;

    public GameObject giftTime;
    public GameObject giftClaim;

    string stateName = "TimedGiftPopUpState";

    /// <summary>
    /// Set on the first ClaimGift and never cleared, so one instance claims at most once however
    /// often the button is tapped.
    /// </summary>
    bool _pressed;

    public string StateName
    {
        get { return stateName; }
    }

    public GameObject StateObject
    {
        get { return this.gameObject; }
    }

    public void BeginState()
    {
       
    }

    /// <summary>
    /// Exactly one of giftTime and giftClaim ends up active.
    /// </summary>
    void Start()
    {
        if(TimedGift.Instance.CheckGiftUnlock())
        {
            giftTime.SetActive(false);
            giftClaim.SetActive(true);
        }
        else
        {
            giftTime.SetActive(true);
            giftClaim.SetActive(false);
            giftTimeText.text = TimedGift.Instance.GetTimeUntilGiftDisplay();
        }
    }

    public void EndState()
    {
        ClosePopup();
    }

    public void ClosePopup()
    {
        animator.SetTrigger("TimedGiftOut");
        StartCoroutine(CloseOptionsPopup());
    }

    IEnumerator CloseOptionsPopup()
    {
        // Waits slightly longer than the other popups (0.55 s) so TimedGiftOut can finish.
        yield return new WaitForSeconds(0.55f);

        UIManager.Instance.ClosePopup(stateName);
    }

    /// <summary>
    /// ClaimGift does not close the popup itself.
    /// </summary>
    public void ClaimGift()
    {
        if(_pressed) { return; }

        _pressed = true;

        // GIFT_TIERS is indexed by the local user's giftUnlockTier, so that tier must lie within
        // the array.
        BitAnalytics.Analytics.Event("Claim Timed Gift", LANTAVAN.Server.Constants.GIFT_TIERS[LANTAVAN.Server.UserAssistant.LocalUser.giftUnlockTier]);

        TimedGift.Instance.ClaimGift();
        GameFlowManager.Instance.ServeGiftPopUp(GameFlowManager.GiftType.RandomCoinTimedGift);
    }

}
