/*
 * A trigger zone. When the hit collider passes through, it switches the camera follow mode and
 * sets the maximum offset for the next theme, then removes itself so it fires only once.
 */
using UnityEngine;

public class ChangeAttribute : MonoBehaviour {
    public int nextCameraAttribute;
    public int nextTheme = 1;

    /// <summary>
    /// Indexed by nextTheme minus one, so nextTheme 1 to 6 are valid; for example, nextTheme 2
    /// gives 2.4.
    /// </summary>
    float[] MaxOffset={2,2.4f,2.2f,2,2,6};

    private CameraFollow cameraFollow;
    private DataManager data;
    
    // Use this for initialization
    void Start()
    {
        cameraFollow = CameraFollow.self;
        data = DataManager.self;
        if (collider)
        {
            collider.isTrigger = true;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "hitCollider")
        {
            cameraFollow.SetCameraAttribue(nextCameraAttribute);
            data.MaxOffset=MaxOffset[nextTheme-1];
            Destroy(this);
        }
    }
}
