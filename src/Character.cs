/*
 * Holds a selectable character's data and visuals. Init caches its mesh renderers, shows its first
 * animation frame and stores the easing curve that the scale coroutines need. ScaleUp grows it to
 * 1.85 over about 0.25 s and then starts the frame-cycling animation; ScaleDown returns it to 1
 * and stops that animation. Only one scale coroutine runs at a time, because each start stops the
 * one before.
 */
using UnityEngine;
using System.Collections;

public class Character : MonoBehaviour {

	public string animalName;
	public int id;
	public bool unlocked = false;
	public MeshRenderer[] renderer;
	public string purchaseId;
	
	public bool hasAnimation = false;
	private int _animationIndex;
	public float animationDelayTime;
	public GameObject[] animationStates;
	private Coroutine _chracterCoroutine;
	
	public AudioClip characterClip;
	
	private AnimationCurve followCurve;
	private Coroutine runningCoroutine;
	private bool rendererSet = false;
	
	// Use this for initialization
	public void Init(AnimationCurve curve) {
		SetCharacterRenderer();
		
		InitAnimationState();
		
		followCurve = curve;
	}
	
	public void SetCharacterRenderer(){
		// An empty renderer array is filled from the child MeshRenderers; a preset array is kept
		// as it is.
		if(renderer.Length == 0){
			renderer = gameObject.GetComponentsInChildren<MeshRenderer>();
		}
		
		rendererSet = true;
	}
	
	public void ChangeCharacterMaterial(Material mat){
		// Lets the material be changed before Init has run.
		if(!rendererSet){
			SetCharacterRenderer();
		}
		
		
		for(int i = 0; i < renderer.Length; ++i) {
			renderer[i].material = mat;
		}
	}

	public void ScaleUp(){
		// Stopping the running scale keeps two coroutines from fighting over localScale; a
		// ScaleObjectUp that is stopped early also never starts the character animation.
		if (runningCoroutine != null){
			StopCoroutine(runningCoroutine);
		}
		runningCoroutine = StartCoroutine(ScaleObjectUp(transform));
	}
	
	public void ScaleDown(){
		if (runningCoroutine != null){
			StopCoroutine(runningCoroutine);
		}
		runningCoroutine = StartCoroutine(ScaleObjectDown(transform));
	}
	
	IEnumerator ScaleObjectUp(Transform transObject){

     	Vector3 startScale = new Vector3(transObject.localScale.x, transObject.localScale.y, transObject.localScale.z);
		Vector3 endScale = new Vector3(1.85f, 1.85f, 1.85f);

     	float time = 0.25f;
		float i = 0.0f;
        float rate = 1.0f/time;
        // At rate 4, i reaches 1 after about 0.25 s of frames; i can pass 1 on the last frame, so
        // the curve may be evaluated slightly past its end.
        while (i < 1.0)
        {
            i += Time.deltaTime * rate;
            transObject.localScale = Vector3.Lerp(startScale, endScale, followCurve.Evaluate(i));
            yield return null;
        }
        StartChracterAnimation();
        runningCoroutine = null;
    }

    IEnumerator ScaleObjectDown(Transform transObject){

     	Vector3 startScale = new Vector3(transObject.localScale.x, transObject.localScale.y, transObject.localScale.z);
		Vector3 endScale = new Vector3(1f, 1f, 1f);

     	float time = 0.25f;
		float i = 0.0f;
        float rate = 1.0f/time;
        while (i < 1.0)
        {
            i += Time.deltaTime * rate;
            transObject.localScale = Vector3.Lerp(startScale, endScale, followCurve.Evaluate(i));
            yield return null;
        }
        EndCharacterAnimation();
        runningCoroutine = null;
    }
	
	public void StartChracterAnimation(){
		// The null check stops a second AnimateCharacter from starting when ScaleUp runs again.
		if(hasAnimation && _chracterCoroutine == null){
			_chracterCoroutine = StartCoroutine(AnimateCharacter());
		}
	}
	
	public void EndCharacterAnimation(){
		if(_chracterCoroutine != null){
			StopCoroutine(_chracterCoroutine);
			_chracterCoroutine = null;
		}
	}
	
	void InitAnimationState(){
		// With fewer than two states there is nothing to cycle, so the states are left as they
		// are.
		if(animationStates.Length >= 2){
			for(int i = 0; i < animationStates.Length; ++i){
				animationStates[i].SetActive(false);
			}
			
			animationStates[0].SetActive(true);
		}
	}
	
	IEnumerator AnimateCharacter(){
		while(true){
			yield return new WaitForSeconds(animationDelayTime);
			
			for(int i = 0; i < animationStates.Length; ++i){
				animationStates[i].SetActive(false);
			}
			
			for(int i = 0; i < animationStates.Length; ++i){
				if(i == _animationIndex){
					animationStates[i].SetActive(true);
				}
			}
			
			if(_animationIndex < animationStates.Length - 1)
				_animationIndex++;
			else
				_animationIndex = 0;
		}
	}
}
