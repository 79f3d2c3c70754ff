/*
 * Shows one animated hand gesture at a time to teach the controls. Each Show method records loop
 * and guideId, then showGesture hides the previous gesture, activates the new one and restarts
 * every NGUI tween under it. While looping, Update replays the tweens every 2.5 s. guideId is 1
 * for up, 2 for down, 3 for left, 4 for right and 5 for swap-left; ShowSwapGesture leaves it
 * unchanged.
 */
using UnityEngine;

public class GuideUI:MonoBehaviour
{
	public GameObject swapPhone;
	public GameObject swapLeft;
	public GameObject up;
	public GameObject down;
	public GameObject left;
	public GameObject right;
	private GameObject cur;
	
	public static GuideUI self;
	
	private float timer = 0f;
	private bool loop;
	public int guideId;
	public int horizontalGuideId;
	
	void Start ()
	{
		self = this;
		horizontalGuideId = 1;
	}
	
	public void HideGesture()
	{
		loop = false;
		timer = 0;
		// A Show method must have set cur first.
		cur.SetActiveRecursively(false);
	}
	
	
	public void ShowSwapGesture()
	{
		Debug.LogWarning("ShowSwapGesture");
		loop = true;
		showGesture(swapPhone);
	}
	
	
	public void ShowSwapLeft(bool _loop)
	{
		Debug.LogWarning("ShowSwapLeft");
		
		loop = _loop;
		guideId = 5;
		showGesture(swapLeft);
	}
	
	public void ShowUpGesture(bool _loop)
	{
		Debug.LogWarning("ShowUpGesture");
		
		loop = _loop;
		guideId = 1;
		showGesture(up);
	}
	
	public void ShowDownGesture(bool _loop)
	{
		loop = _loop;
		guideId = 2;
		Debug.LogWarning("ShowDownGesture");
		showGesture(down);
	}
	
	public void ShowLeftGesture(bool _loop)
	{
		loop = _loop;
		guideId = 3;
		Debug.LogWarning("ShowLeftGesture");
		showGesture(left);
	}
	
	public void ShowRightGesture(bool _loop)
	{
		loop = _loop;
		guideId = 4;
		Debug.LogWarning("ShowRightGesture");
		showGesture(right);
	}
	
	private void showGesture(GameObject gesture)
	{
		// Activates this object in case it was hidden, so Update runs and the gesture is visible.
		gameObject.active = true;
		if(cur!=null)
		{
			cur.SetActiveRecursively(false);
		}
		cur = gesture;
		cur.SetActiveRecursively(true);
		ResetGesture();
	}
	
	void Update () {
			if(cur!=null && cur.active && loop)
			{
				timer+=Time.deltaTime;
				// Once more than 2.5 s have passed, the tweens replay; at 60 fps that is about 150
				// frames.
				if(timer>2.5f)
				{
					ResetGesture();
				}
			}
	}
	
	private void ResetGesture()
	{
		timer = 0f;
		TweenAlpha[] alphas = cur.GetComponentsInChildren<TweenAlpha>();
		foreach(TweenAlpha alpha in alphas)
		{
			// Reset rewinds each tween and enabling it replays it from the start.
			alpha.Reset();
			alpha.enabled = true;
		}
		
		TweenPosition[] positions = cur.GetComponentsInChildren<TweenPosition>();
		foreach(TweenPosition pos in positions)
		{
			pos.Reset();
			pos.enabled = true;
		}
		
		TweenScale[] scales = cur.GetComponentsInChildren<TweenScale>();
		foreach(TweenScale scale in scales)
		{
			scale.Reset();
			scale.enabled = true;
		}
		
		TweenRotation[] rotations = cur.GetComponentsInChildren<TweenRotation>();
		foreach(TweenRotation rota in rotations)
		{
			rota.Reset();
			rota.enabled = true;
		}
		
	}

}
