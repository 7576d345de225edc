/*
 * Popup skeleton. ClosePopup only has an effect when stateName equals the name the popup was
 * opened with, because UIManager keys open popups by that name.
 */
using UnityEngine;

public class PopupTemplate : MonoBehaviour, UIState {

	private string stateName = "STATE NAME";

	public string StateName{
		get{ return stateName;}
	}

	public GameObject StateObject{
		get{ return this.gameObject;}
	}

	public void BeginState(){
		Debug.Log("I am alive!");
	}

	public void EndState () {
		
	}

    public void ClosePopup()
    {
        UIManager.Instance.ClosePopup(stateName);
    }

}
