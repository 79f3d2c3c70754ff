/*
 * Keeps the current GameState in a static field. Start sets it to GameStart, and SetState logs
 * each change.
 */
using UnityEngine;

public class GameMaster : MonoBehaviour {
	public static GameState  gameState;
	// Use this for initialization
	void Start () {
		gameState = GameState.GameStart;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public static void SetState (GameState state) {
		Debug.LogWarning ("SetState:"+state);
		gameState = state;
	}
}
