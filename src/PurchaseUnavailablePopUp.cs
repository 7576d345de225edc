/*
 * Popup shown when a purchase can't be made. It plays a whoosh when it starts. Closing plays the
 * whoosh again, fires the close animation trigger and, after 0.45 s, asks UIManager to remove the
 * popup by name. EndState uses the same animated close.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class PurchaseUnavailablePopUp : MonoBehaviour, UIState {

    string stateName = "PurchaseUnavailablePopUp";

    /// <summary>
    /// Must have a ClosePurchaseUnavailable trigger, which ClosePopup sets.
    /// </summary>
    public Animator animator;

    public string StateName
    {
        get { return stateName; }
    }

    public GameObject StateObject
    {
        get { return this.gameObject; }
    }

    void Start()
    {
        AudioHandler.Instance.soundFx.PlayOneShot(AudioHandler.Instance.menuWhoosh, AudioHandler.Instance.soundFxVolume);
    }

    public void BeginState()
    {

    }

    public void EndState()
    {
        ClosePopup();
    }

    public void ClosePopup()
    {
        AudioHandler.Instance.soundFx.PlayOneShot(AudioHandler.Instance.menuWhoosh, AudioHandler.Instance.soundFxVolume);
        animator.SetTrigger("ClosePurchaseUnavailable");
        StartCoroutine(CloseOptionsPopup());
    }

    IEnumerator CloseOptionsPopup()
    {
        // Delays removal so the triggered animation can run before UIManager destroys the object.
        yield return new WaitForSeconds(0.45f);

        UIManager.Instance.ClosePopup(stateName);
    }

}
