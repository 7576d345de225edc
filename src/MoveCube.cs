/*
 * Moves the player one grid unit per step with a short tween, turns the character model only when
 * the direction changes, and reports each step to gridLoader. Steps come from arrow keys in Update
 * and from outside calls to PressMoveCube. PressMoveCube drops a step while another is tweening,
 * at the home-base edge tiles, or after TankCubeAndPillar has cleared allowInput.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MoveCube : MonoBehaviour {

	private bool _rotating;
	private bool ignoreInput;
	private float moveDistance = 1f;
	private bool allowInput = true;
	
	public static MoveCube Instance;
	public GameObject character;
	public GameObject RotateDummy;
	public GridLoader gridLoader;
	public AnimationCurve curve;

	//hold current rotation so the character only turns when the direction changes.
	private int currentRot = -1;
	private int lastRot = -1;
	
	public Animator baseAnimation;
	
	void Awake() {
		Instance = this;
    }
    
    public bool IgnoreInputCheck() {
		return ignoreInput;
	}
	
	void Update() {
		if(!ignoreInput){
			
			if (Input.GetMouseButtonDown(0)) {
            	if(!gridLoader.gameUI.CheckPaused()){
            		baseAnimation.SetBool("Squash", true);
            	}
            }
            
            if (Input.GetMouseButtonUp(0)) {
            	if(!gridLoader.gameUI.CheckPaused()){
            		baseAnimation.SetBool("Squash", false);
            	}
            }

			if (Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.RightArrow) || Input.GetKeyDown(KeyCode.UpArrow)) {
            	baseAnimation.SetBool("Squash", true);    
            }
        	
			// Moves fire on key release, so holding a key keeps the squash pose until the key is
			// let go.
			if (Input.GetKeyUp(KeyCode.RightArrow)) {
				baseAnimation.SetBool("Squash", false);
				PressMoveCube(0);
			}
			if (Input.GetKeyUp(KeyCode.LeftArrow)) {
				baseAnimation.SetBool("Squash", false);
				PressMoveCube(1);
			}
			if (Input.GetKeyUp(KeyCode.UpArrow)) {
				baseAnimation.SetBool("Squash", false);
				PressMoveCube(2);
			}
			
		}
	}

	public void ProcessJump(){
		StartCoroutine(FakeTouch());
	}
	
	IEnumerator FakeTouch(){
		baseAnimation.SetBool("Squash", true);;    
		yield return new WaitForSeconds(0.08f);
		baseAnimation.SetBool("Squash", false);
	}
	
	public void Unsquash(){
		baseAnimation.SetBool("Squash", false);
	}
	
	// 0 -> right, 1 -> left, 2 -> forward, 3 -> back
	IEnumerator MoveCubeAction(int direction) {

		_rotating = true;

		Vector3 from = transform.position;
		Vector3 to = new Vector3();

		AudioHandler.Instance.soundFx.PlayOneShot(AudioHandler.Instance.jump, AudioHandler.Instance.soundFxVolume);

		Quaternion fromRot = character.transform.rotation;
		Vector3 toRot = new Vector3();
		
		// Direction 3 only sets a target and a pitch; it leaves currentRot unchanged and sends no
		// move to gridLoader, and the key handlers above never pass it.
		switch(direction) {
			case 0: 
					to = new Vector3(transform.position.x + moveDistance, transform.position.y, transform.position.z);
					toRot = new Vector3(0f, 90f, 0f);
					currentRot = 0;
					gridLoader.GetCurrentPosition(GridLoader.MoveDirection.Right);
					break;
			case 1: 
					to = new Vector3(transform.position.x - moveDistance, transform.position.y, transform.position.z);
					toRot = new Vector3(0f, -90f, 0f);
					currentRot = 1;
					gridLoader.GetCurrentPosition(GridLoader.MoveDirection.Left);
					break;
			case 2: 
					to = new Vector3(transform.position.x, transform.position.y, transform.position.z + moveDistance);
					toRot = new Vector3(0f, 0f, 0f);
					
					currentRot = 2;
					gridLoader.GetCurrentPosition(GridLoader.MoveDirection.Forward);
					break;
			case 3: 
					to = new Vector3(transform.position.x, transform.position.y, transform.position.z - moveDistance);
					toRot = new Vector3(-90f, 0f, 0f);
					break;
		}

		// The target facing is built on RotateDummy's rotation, so the turn is relative to that
		// dummy and not to the character's current facing.
		Quaternion end = RotateDummy.transform.rotation * Quaternion.Euler(toRot);

		float time = 0.1f;
		float rate = 1.0f/time;
		float index = 0;

		// At rate 10 the tween lasts about 0.1 s; index can pass 1 on the last frame, and Lerp
		// clamps it, so the final position lands exactly on the target.
		while (index < 1.0f) {
			index += rate * Time.deltaTime;
			transform.position = Vector3.Lerp(from, to, index);
			// For example, on a second right step in a row, lastRot is already 0, so the model
			// keeps its facing and only the position tweens.
			if(currentRot != lastRot){
				character.transform.rotation = Quaternion.Slerp(fromRot, end, curve.Evaluate(index));
			}
			yield return null;
		}
		
		lastRot = currentRot;
		_rotating = false;

	}

	public void SetInput(bool ignore = false){
		ignoreInput = ignore;
	}

	/// <summary>
	/// A positive timeOut applies the value after that many seconds; otherwise it applies at once.
	/// A pending delay is not cancelled by later calls.
	/// </summary>
	public void IgnoreInput(bool ignore = false, float timeOut = 0){
		if(timeOut > 0){
			StartCoroutine(WaitToEnable(ignore, timeOut));
		} else {
			ignoreInput = ignore;
		}
	}
	
	IEnumerator WaitToEnable(bool ignore, float time){
		yield return new WaitForSeconds(time);
		IgnoreInput(ignore);
	}
	
	
	public void TankCubeAndPillar(bool withPillar = true){
		allowInput = false;
		StartCoroutine(AllOver(withPillar));
	}
	
	IEnumerator AllOver(bool withPillar){
		while (_rotating) {
			yield return null;      // If so, call the next frame and start waiting again
		}
		gridLoader.TankCubeAndPillar(withPillar);
	}


	public void PressMoveCube(int direction){
		if(_rotating){
			return;
		}
		
		// On home base, a left step at tile x 0 or a right step at tile x 4 is dropped.
		if((gridLoader.currentTilePosition.x == 0 && direction == 1 && gridLoader.onHomeBase) || (gridLoader.currentTilePosition.x == 4 && direction == 0 && gridLoader.onHomeBase)){
			return;
		}
		
		if(!allowInput){
			return;
		}
		
		StartCoroutine(MoveCubeAction(direction));
	}
	
	private void SetRotateDummy(){
		
	}
	
	
	
	public void ChangeCharacter(int charID){
		// The chosen character is instantiated as a child of character with a zeroed local pose,
		// and its Animator replaces baseAnimation so that Squash drives the new model.
		GameObject newCharacter = Instantiate(CharacterSelectControl.Instance.ReturnCharacterObjectById(charID).gameObject);
		
		baseAnimation = newCharacter.GetComponent<Animator>();
		
		newCharacter.transform.parent = character.transform;
		
		newCharacter.transform.localRotation = Quaternion.identity;
		newCharacter.transform.localPosition = Vector3.zero;
		
	}
}
