/*
 * Scrolls the shared material's main texture offset over time and restores the starting offset on
 * disable, since the shared material is used by every renderer that has it.
 */
using UnityEngine;

public class StarScroller : MonoBehaviour {
	
	public float scrollSpeedy;
	public float scrollSpeedx;
	
	private Vector2 savedOffset;
 
	void Start () {
	    savedOffset = GetComponent<Renderer>().sharedMaterial.GetTextureOffset ("_MainTex");
	}
 
	void Update () {
		float y = Mathf.Repeat(Time.time * scrollSpeedy, 1);
		float x = Mathf.Repeat(Time.time * scrollSpeedx, 1);
		
	    Vector2 offset = new Vector2(x, y);
		
		GetComponent<Renderer>().sharedMaterial.SetTextureOffset("_MainTex", offset);
	}
	
	void OnDisable () {
	    GetComponent<Renderer>().sharedMaterial.SetTextureOffset ("_MainTex", savedOffset);
	}
}
