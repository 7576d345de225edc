/*
 * Drifts a cloud left in its local space at a set or random 0.7 to 1.2 speed, and destroys it once
 * it leaves every camera's view.
 */
using UnityEngine;

public class CloudMove : MonoBehaviour {
	
	public float speed = 0.9f;
	public bool useDefinedSpeed;
	
	void Start(){
		if(!useDefinedSpeed){
			speed = Random.Range(0.7f, 1.2f);
		}
	}
	
	void Update() {
		transform.Translate(Vector3.left * Time.deltaTime * speed);
	}
	
	void OnBecameInvisible() {
        Destroy(gameObject);
    }
}
