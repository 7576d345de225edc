/*
 * Destroys every object that enters this trigger collider.
 */
using UnityEngine;

public class PlayerCollider : MonoBehaviour {

	public GridLoader loader;

	void OnTriggerEnter(Collider other) {
        Destroy(other.gameObject);
    }

	
}
