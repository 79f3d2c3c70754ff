/*
 * Scrolls this renderer's main texture offset by move_x and move_y per second, subtracting 1 once
 * a value passes 1; the default 0.02 takes 50 seconds per cycle.
 */
using UnityEngine;

public class TextureMove : MonoBehaviour {
	public float move_x = 0.02f;
	public float move_y;
	private float offX;
	private float offY;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		offX += Time.deltaTime*move_x;
		offY += Time.deltaTime*move_y;
		if(offX > 1){
			offX--;
		}
		if(offY > 1){
			offY--;
		}
		this.renderer.material.mainTextureOffset = new Vector2(offX, offY);
	}
}
