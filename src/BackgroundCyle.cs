/*
 * Shows one object of the array at a time, switching to the next after each animationDelayTime and
 * looping back to the first.
 */
using UnityEngine;
using System.Collections;

public class BackgroundCyle : MonoBehaviour {

	public GameObject[] objects;
	public float animationDelayTime;

	private int _animationIndex;

	void Start () {
		StartCoroutine(AnimatBackground());
	}

	IEnumerator AnimatBackground() {
		while(true){
			yield return new WaitForSeconds(animationDelayTime);
			
			for(int i = 0; i < objects.Length; ++i){
				objects[i].SetActive(false);
			}
			
			for(int i = 0; i < objects.Length; ++i){
				if(i == _animationIndex){
					objects[i].SetActive(true);
				}
			}
			
			// Wraps to 0 after the last index, so three objects show in the order 0, 1, 2, 0.
			if(_animationIndex < objects.Length - 1)
				_animationIndex++;
			else
				_animationIndex = 0;
		}
	}
	

}
