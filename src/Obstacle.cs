/*
 * Sets up a track obstacle at start and, for moving kinds, triggers it once the player is within
 * ActiveDistance. Start sets the first child collider's trigger mode, attaches ObstacleTrigger to
 * it, shifts the obstacle by Offset and finds the child Animation for Anim. Update plays the Anim
 * clip once, or enables gravity for Fall.
 */
using UnityEngine;

public class Obstacle : MonoBehaviour{
	public enum Type
	{
		Static,
		Roll,
		Fall,
		Rise,
		Cross,
        Anim,
	}
	
	private DataManager data;
	
	public Type type;
	public float ActiveDistance = 40f;
	public Vector2 Offset = Vector2.zero;
    public bool isFixed =true;
    public float aniSpeed = 0.4f;
	
    AnimationClip[] m_AniClip;
    string clipName;
    Animation ani;
    bool isPlayed = true;
	// Use this for initialization
	void Start ()
	{
	    data = DataManager.self;
	    Collider col = GetComponentInChildren<Collider>();
        // Only Fall obstacles keep a solid collider so they can land; ObstacleTrigger turns it
        // into a trigger after touching Terrain.
        if (type != Type.Fall)
        {
            col.isTrigger = true;
        }
        else
        {
            col.isTrigger = false;
        }
        col.gameObject.AddComponent("ObstacleTrigger");
	    if (isFixed)
	    {
	        // Offset.y moves along local up and Offset.x along local forward; for example, Offset
	        // (3,1) raises the obstacle 1 unit and pushes it 3 units forward.
	        transform.position = transform.position + transform.rotation*Vector3.up*Offset.y + transform.rotation*Vector3.forward*Offset.x;
	    }
	    else
	    {
	        // Non-fixed obstacles also get up to 2 units of random forward shift and a random yaw.
	        transform.position = transform.position + transform.rotation*Vector3.up*Offset.y +transform.rotation*Vector3.forward*(Offset.x+Random.Range(-2f,2f));
            transform.rotation = Quaternion.Euler(0, Random.Range(0, 360), 0);
	    }

        if (type == Type.Anim)
        {
            ani = GetComponentInChildren<Animation>();
            if (ani)
            {
                clipName = "Take 001";
                // isPlayed starts true, so only an Anim obstacle that found an Animation will
                // play.
                isPlayed = false;
            }
        }
	}
	
	// Update is called once per frame
	void Update () {
	    if (type == Type.Static)
        {
            return;
        }
        float dis = Vector3.Distance(data.Player.position, transform.position);
        if (dis < ActiveDistance)
        {
            if (type == Type.Anim&&!isPlayed)
            {
                ani[clipName].speed = aniSpeed;
                ani.Play();
                isPlayed = true;
            }
            if (type == Type.Fall)
            {
                Rigidbody rigidbody= GetComponentInChildren<Rigidbody>();
                Collider col = GetComponentInChildren<Collider>();
                // Gravity turns on only while the collider is still solid, that is, before it has
                // landed and become a trigger.
                if (rigidbody&&!col.isTrigger)
                {
                    rigidbody.useGravity = true;
                }
            }
            if (type == Type.Roll)
            {
            }
            if (type == Type.Rise)
            {
            }
        }	
	}
}
