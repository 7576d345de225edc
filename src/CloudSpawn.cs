/*
 * Fills the backdrop with clouds, floating platforms and optional special items by instantiating
 * random prefabs at random spawn points. Start places three clouds and one platform, then
 * coroutines keep spawning for as long as this component runs. Because integer Random.Range
 * excludes its maximum, clouds come every 3, 4 or 5 s, platforms every 15 s, and special items
 * every 12, 13 or 14 s.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class CloudSpawn : MonoBehaviour {
	
	public GameObject[] clouds;
	public Transform[] cloudPos;
	public GameObject[] specialSpawnItems;
	public Transform[] specialSpawnLocations;

	public Transform[] floatingPlatformSpawnLocations;
	public GameObject[] platforms;
	
	// Use this for initialization
	void Start () {
		// With advance set, these first objects are moved to a lower z than their spawn points,
		// spreading them out before the timed spawns begin.
		SpawnCloud(true);
		SpawnCloud(true);
		SpawnCloud(true);

		SpawnPlatform(true);

		StartCoroutine(SpawnClouds());
		StartCoroutine(SpawnPlatforms());

		// Special items are optional; with no prefabs assigned, their coroutine never starts, so
		// SpawnSpecial never indexes an empty array.
		if(specialSpawnItems.Length > 0){
			StartCoroutine(SpoawnSpecialItems());
		}

	}
	
	IEnumerator SpoawnSpecialItems(){
		while(true){
			SpawnSpecial();
			yield return new WaitForSeconds(UnityEngine.Random.Range(12, 15));
		}
	}
	
	IEnumerator SpawnClouds(){
		while(true){
			SpawnCloud();
			yield return new WaitForSeconds(UnityEngine.Random.Range(3, 6));
		}
	}

	IEnumerator SpawnPlatforms(){
		while(true){
			SpawnPlatform();
			yield return new WaitForSeconds(UnityEngine.Random.Range(15, 16));
		}
	}

	void SpawnSpecial(bool advance = false){
		Transform randomTrans = specialSpawnLocations[UnityEngine.Random.Range(0, specialSpawnLocations.Length)];
		// Integer Random.Range excludes its maximum, so the x and y jitter is a whole number from
		// -2 to 2.
		Vector3 newPos = new Vector3(randomTrans.position.x + UnityEngine.Random.Range(-2, 3), randomTrans.position.y + UnityEngine.Random.Range(-2, 3), 
                        randomTrans.position.z);
		if(advance){
			newPos = new Vector3(newPos.x, newPos.y, newPos.z + UnityEngine.Random.Range(-15, -25));
		}
		GameObject newGo = specialSpawnItems[UnityEngine.Random.Range(0, specialSpawnItems.Length)];
		Instantiate(newGo, newPos, newGo.transform.rotation);
	}
	
	void SpawnCloud(bool advance = false){
		Transform randomTrans = cloudPos[UnityEngine.Random.Range(0, cloudPos.Length)];
		Vector3 newPos = new Vector3(randomTrans.position.x, randomTrans.position.y, randomTrans.position.z);
		if(advance){
			newPos = new Vector3(newPos.x, newPos.y, newPos.z + UnityEngine.Random.Range(-20, -45));
		}
		GameObject newGo = clouds[UnityEngine.Random.Range(0, clouds.Length)];
		Instantiate(newGo, newPos, newGo.transform.rotation);
	}

	void SpawnPlatform(bool advance = false){
		Transform randomTrans = floatingPlatformSpawnLocations[UnityEngine.Random.Range(0, floatingPlatformSpawnLocations.Length)];
		// Unlike clouds, platforms get a float z jitter of up to 1.5 either way.
		Vector3 newPos = new Vector3(randomTrans.position.x, randomTrans.position.y, randomTrans.position.z + UnityEngine.Random.Range(-1.5f, 1.5f));
		if(advance){
			newPos = new Vector3(newPos.x, newPos.y, newPos.z + UnityEngine.Random.Range(-20, -45));
		}
		GameObject newGo = platforms[UnityEngine.Random.Range(0, platforms.Length)];
		Instantiate(newGo, newPos, newGo.transform.rotation);
	}
}
