/*
 * Full-screen options state whose only action returns to landing via UIManager.Open, which ends
 * and destroys this state first.
 */
using UnityEngine;

public class OptionsState : MonoBehaviour, UIState {

	private string stateName = "OptionsState";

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

    public void OpenLanding()
    {
        UIManager.Instance.Open("LandingState");
    }

}
