/*
 * Minimal UIState with empty hooks; UIManager.CloseState compares StateName to decide whether to
 * close it.
 */
using UnityEngine;

public class StateTemplate : MonoBehaviour, UIState {

	private string stateName = "STATE NAME";

	public string StateName{
		get{ return stateName;}
	}

	public GameObject StateObject{
		get{ return this.gameObject;}
	}

	public void BeginState(){
		
	}

	public void EndState () {
		
	}

}
