/*
 * While DataManager reports obstacles enabled, hides the hole cover and turns off its collider;
 * otherwise shows it and scrolls its texture vertically.
 */
using UnityEngine;

public class HoleCover : MonoBehaviour {
	private int flashFrame;
	private float offY;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(DataManager.self.isEnableObstacle()){
			collider.enabled = false;
			renderer.enabled = false;
			flashFrame = 0;
		} else {
			collider.enabled = true;
			renderer.enabled = true;
			// At 0.4 per second the offset passes 1 and wraps every 2.5 seconds.
			offY += Time.deltaTime*0.4f;
			if(offY > 1){
				offY--;
			}
			this.renderer.material.mainTextureOffset = new Vector2(0, offY);
		}
	}
}
