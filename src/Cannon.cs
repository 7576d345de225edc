/*
 * Spawns a cannonBall at fireTransform repeatedly, at a random interval. After InitMovement, the
 * cannon also swings back and forth between its start point and a point moveUnits back on z,
 * keeping the y of the given parent.
 */
using UnityEngine;
using System.Collections;

public class Cannon : MonoBehaviour {
	
	public Transform fireTransform;
	public GameObject cannonBall;
	
	public float speed = 0.5f;
	private float fireInterval;
	 
	private bool isMoving;
	private float startZ, endZ;
	
	//go straight across
	private Vector3 pos1, pos2;
	 
	private Transform _newParent;
	
	void Start(){
		fireInterval = Random.Range(3.5f, 5.5f);
		StartCoroutine(FireCannon());
	}
	
	public void InitMovement(int moveUnits, Transform newParent){
		_newParent = newParent;
		pos1 = transform.position;
		pos2 = new Vector3(transform.position.x, newParent.position.y, transform.position.z - moveUnits);
		// FireCannon reads this field on every wait, so the shorter 2 to 4.5 s range applies from
		// the next shot.
		fireInterval = Random.Range(2f, 4.5f);
		isMoving = true;
	}
	
	IEnumerator FireCannon(){
	
		yield return new WaitForSeconds(fireInterval);
		
		while(true){
			Instantiate(cannonBall, fireTransform.position, fireTransform.rotation);
			yield return new WaitForSeconds(fireInterval);
		}
	}
	
	void LateUpdate(){
		if(isMoving){
			transform.position = Vector3.Lerp(pos1, pos2, Mathf.PingPong(Time.time * speed, 1f));

			transform.position = new Vector3(transform.position.x, _newParent.position.y, transform.position.z);
		}
	}
}
