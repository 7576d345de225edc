/*
 * Drifts a scenery object along its local right axis every frame, can spin a child transform, and
 * destroys the object once no camera renders it.
 */
using UnityEngine;

public class BackgroundObject : MonoBehaviour {
	
	public float speed = 0.9f;
	public bool useDefinedSpeed;
	public int spinAxis;
	public float localSpinSpeed = 0.5f;
	private bool _goingBackward;
	public Transform localSpin;
	public bool forceNoReverse;
	
	void Start(){
		if(!useDefinedSpeed){
			speed = Random.Range(0.7f, 1.2f);
		}	
		// A 50% chance (values 0 to 49 out of 0 to 99) turns the object to face the other way and
		// moves it 65 units back on z, unless forceNoReverse is set.
		int rndInt = Random.Range(0, 100);
		if(rndInt < 50 && !forceNoReverse){
			_goingBackward = true;
			transform.Rotate(180f, 180f ,0f);
			transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z - 65);
		}
	}
	
	void Update() {
		transform.Translate(Vector3.right * Time.deltaTime * speed);
		if(localSpin != null){
			if(spinAxis == 0){
					localSpin.Rotate(Vector3.up * Time.deltaTime * localSpinSpeed);
			} else if(spinAxis == 1){
					localSpin.Rotate(Vector3.right * Time.deltaTime * localSpinSpeed);
			}
		}
	}
	
	void OnBecameInvisible() {
        Destroy(gameObject);
    }
	
}
