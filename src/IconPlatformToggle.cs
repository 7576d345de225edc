/*
 * Hides its GameObject at start when it is marked as iOS, and otherwise leaves it unchanged.
 */
using UnityEngine;

public class IconPlatformToggle : MonoBehaviour {

	public bool isGoogle;
	public bool isIos;

	void Start () 
	{
		if (isIos) 
		{
			this.gameObject.SetActive (false);
		}
	}
}
