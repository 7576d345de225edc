/*
 * Tutorial popup that plays a whoosh when it starts. ClosePopup plays a click and a whoosh,
 * triggers TutorialOut and removes the popup through UIManager after 0.65 s. EndState is empty, so
 * CloseAllPopUps, which only calls EndState, leaves this popup in place.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class TutorialPopUpState : MonoBehaviour, UIState {

    public Animator animator;

    string stateName = "TutorialPopUpState";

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

    }

    void Start()
    {
        AudioHandler.Instance.soundFx.PlayOneShot(AudioHandler.Instance.menuWhoosh, AudioHandler.Instance.soundFxVolume);
    }

    public void ClosePopup()
    {
        AudioHandler.Instance.soundFx.PlayOneShot(AudioHandler.Instance.buttonClick, AudioHandler.Instance.soundFxVolume);
        AudioHandler.Instance.soundFx.PlayOneShot(AudioHandler.Instance.menuWhoosh, AudioHandler.Instance.soundFxVolume);
        animator.SetTrigger("TutorialOut");
        StartCoroutine(CloseOptionsPopup());
    }

    IEnumerator CloseOptionsPopup()
    {
        // The longest close delay of these popups, matching the TutorialOut animation time.
        yield return new WaitForSeconds(0.65f);

        UIManager.Instance.ClosePopup(stateName);
    }

}
