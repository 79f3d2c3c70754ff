/*
 * Each time more than speed seconds pass, moves the main texture's vertical offset down by 1/v.
 * With v at 6, the offset steps from -1/6 to -5/6 and then starts over from zero.
 */
using UnityEngine;

public class propeller : MonoBehaviour {
	public float t=0;
	public float v=6;
	public int count=1;
	public Vector2 os = Vector2.zero;
	public float speed = 0.001f;

	// Update is called once per frame
	void Update () {
		t+=Time.deltaTime;
		if(t>speed){
			os = new Vector2(os.x,os.y-1/v);
			renderer.material.SetTextureOffset("_MainTex",os);
			t=0;
			count++;
			if(count>=(int)v){
				os.x = os.y =0;
				count=1;
			}
		}
	}
}
