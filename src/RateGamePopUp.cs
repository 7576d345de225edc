/*
 * Rate prompt popup. GoToRate records in PlayerPrefs that the prompt was seen, logs an analytics
 * event and opens the store page, and it leaves the popup open. ClosePopup plays a click, triggers
 * EarnCoinsOut and removes the popup through UIManager after 0.45 s.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class RateGamePopUp : MonoBehaviour, UIState {

    string stateName = "RateGamePopUp";

    public Animator animator;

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

    public void EndState()
    {
        ClosePopup();
    }

    public void GoToRate()
    {
        // Save writes the key at once, so it persists even if the app is suspended when the store
        // page opens.
        PlayerPrefs.SetInt("SeenRatePopUp", 1000);
        PlayerPrefs.Save();
        BitAnalytics.Analytics.Event("Go To Rate Game");
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.lanvavia.skyhoppers");
    }

    public void ClosePopup()
    {
        AudioHandler.Instance.soundFx.PlayOneShot(AudioHandler.Instance.buttonClick, AudioHandler.Instance.soundFxVolume);
        animator.SetTrigger("EarnCoinsOut");
        StartCoroutine(CloseOptionsPopup());
    }

    IEnumerator CloseOptionsPopup()
    {
        // Gives the out animation time to play before UIManager destroys the popup.
        yield return new WaitForSeconds(0.45f);

        UIManager.Instance.ClosePopup(stateName);
    }

}
