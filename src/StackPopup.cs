/*
 * Popup that closes itself by name; the close does nothing unless stateName matches the key passed
 * to OpenPopup.
 */
using UnityEngine;

public class StackPopup : MonoBehaviour, UIState {

	private string stateName = "StackPopup";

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
