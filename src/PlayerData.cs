/*
 * Holds the music setting, loaded from PlayerPrefs in Start and written by Save; both calls also
 * pass through to DataManager for the remaining saved data.
 */
using UnityEngine;

public class PlayerData : MonoBehaviour {
	public static PlayerData self;
	
	public bool musicOn = true;
	
	void Start () {
		self = this;
		
		Read();
	}
	
	
	public void Save()
	{
		PlayerPrefs.SetInt("musicOn", musicOn?1:0);
		
		DataManager.self.SaveData();
	}
	
	
	public void Read()
	{
		musicOn = PlayerPrefs.GetInt("musicOn", 1) ==1;
		SoundManager.self.setVolum();
		
		DataManager.self.ReadData();
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
}
