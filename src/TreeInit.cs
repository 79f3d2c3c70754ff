/*
 * At start, scatters the child trees by sinking each up to 0.5 units and giving it a random yaw. A
 * context menu command renames the children Tree01, Tree02 and so on.
 */
using UnityEngine;

public class TreeInit : MonoBehaviour {
	// Use this for initialization
	void Start () {
		Transform t;
		for (int i = 0; i < transform.GetChildCount (); i++)
		{
			t = transform.GetChild(i);
			t.position -= new Vector3(0,Random.Range(0f,0.5f),0);
			t.rotation = Quaternion.Euler(0,Random.Range(0,360),0);
		}
	}

	[ContextMenu("Rename Child")]
	void RenameChild()
	{
		Transform t;
		for (int i = 0; i < transform.GetChildCount (); i++)
		{
			t = transform.GetChild(i);
			t.name = "Tree"+(i+1).ToString("D2");
		}
	}

}
