using UnityEngine;

public class ScrollUV : MonoBehaviour {
	Material mat;
	public float xSpeed =0.1f;
	public float ySpeed = 0.1f;
	// Use this for initialization
	void Start () {
		mat = renderer.material;
		if (!mat)
		{
			Destroy(this);
		}
	}
	
	// Update is called once per frame
	void Update () {
		float offsetx = Time.time * xSpeed;
		float offsety = Time.time * ySpeed;
		mat.mainTextureOffset = new Vector2(offsetx, offsety);
	}
}
