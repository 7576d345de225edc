/*
 * Quit confirmation popup. Close, which the landing back-key handler also calls, plays a whoosh
 * and a click before the out animation. ClosePopup, which EndState uses, runs the same animation
 * silently. Both ask UIManager to remove the popup 0.45 s later. QuitGame exits the application.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class QuitGamePopUpState : MonoBehaviour, UIState {

    string stateName = "QuitGamePopUpState";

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

    void Start()
    {
        AudioHandler.Instance.soundFx.PlayOneShot(AudioHandler.Instance.menuWhoosh, AudioHandler.Instance.soundFxVolume);
    }

    public void EndState()
    {
        ClosePopup();
    }

    public void Close()
    {
        AudioHandler.Instance.soundFx.PlayOneShot(AudioHandler.Instance.menuWhoosh, AudioHandler.Instance.soundFxVolume);
        AudioHandler.Instance.soundFx.PlayOneShot(AudioHandler.Instance.buttonClick, AudioHandler.Instance.soundFxVolume);
        animator.SetTrigger("ConnectGameServiceOut");
        StartCoroutine(CloseOptionsPopup());
    }

    public void ClosePopup()
    {
        // Silent counterpart of Close; EndState reaches this path.
        animator.SetTrigger("ConnectGameServiceOut");
        StartCoroutine(CloseOptionsPopup());
    }

    IEnumerator CloseOptionsPopup()
    {
        // Removal waits so the ConnectGameServiceOut animation can play first.
        yield return new WaitForSeconds(0.45f);

        UIManager.Instance.ClosePopup(stateName);
    }

    public void QuitGame()
    {
        // Application.Quit has no effect in the editor.
        Application.Quit();
    }


}
