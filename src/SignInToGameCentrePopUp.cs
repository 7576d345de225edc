/*
 * Prompt to sign in to the game service. NotNow plays a whoosh and a click and then the same
 * ConnectGameServiceOut animation that ClosePopup runs silently. Either path has UIManager remove
 * the popup 0.45 s later, and EndState goes through the silent ClosePopup.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class SignInToGameCentrePopUp : MonoBehaviour, UIState {

    string stateName = "SignInToGameCentrePopUp";

    /// <summary>
    /// The animator must define the ConnectGameServiceOut trigger.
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

    public void BeginState()
    {
    }

    public void EndState()
    {
        ClosePopup();
    }

    public void NotNow()
    {
        AudioHandler.Instance.soundFx.PlayOneShot(AudioHandler.Instance.menuWhoosh, AudioHandler.Instance.soundFxVolume);
        AudioHandler.Instance.soundFx.PlayOneShot(AudioHandler.Instance.buttonClick, AudioHandler.Instance.soundFxVolume);
        animator.SetTrigger("ConnectGameServiceOut");
        StartCoroutine(CloseOptionsPopup());
    }

    public void ClosePopup()
    {
        animator.SetTrigger("ConnectGameServiceOut");
        StartCoroutine(CloseOptionsPopup());
    }

    IEnumerator CloseOptionsPopup()
    {
        // Removal waits for the out animation before the object is destroyed.
        yield return new WaitForSeconds(0.45f);

        UIManager.Instance.ClosePopup(stateName);
    }

}
