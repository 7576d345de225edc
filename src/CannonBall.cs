/*
 * Moves a cannon ball along world x at 1.5 units per second, rightward when leftCannon is set and
 * leftward otherwise, and destroys it off screen.
 */
using UnityEngine;

public class CannonBall : MonoBehaviour {
	
	public bool leftCannon, rightCannon;
	
	void FixedUpdate() {
		if(leftCannon){
			transform.position += Vector3.right * Time.deltaTime * 1.5f;
		} else {
			transform.position -= Vector3.right * Time.deltaTime * 1.5f;
		}
	}
	
	void OnBecameInvisible() {
        Destroy(gameObject);
    }
}
