/*
 * Each frame, pressing Escape or Home calls destroy on the Adunion4Unity instance, then quits the
 * application.
 */
using UnityEngine;
public class AdunionEntry : MonoBehaviour {

    // Use this for initialization
    void Awake() {
    }

    // Update is called once per frame
    void Update() {
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Home)) {
            Adunion4Unity.Instance.destroy();
            Application.Quit();
        }
    }
}
