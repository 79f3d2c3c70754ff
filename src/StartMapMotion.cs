/*
 * Runs the opening camera sequence. StartMove shows the fortune map, enables the camera rig and
 * starts StartAnim. StartAnim plays the start clip and then the move clip on the rig, hiding the
 * map between them. Finally it disables the rig and moves the follow camera to the rig camera's
 * final pose.
 */
using UnityEngine;
using System.Collections;

public class StartMapMotion : MonoBehaviour
{
    public GameObject cameraCotainer;
    public Camera camera;
    // Use this for initialization
    void Start()
    {
    }

    public void StartMove()
    {
        PlayerCtrl.self.ShowFortuneMap();
        cameraCotainer.SetActiveRecursively(true);
        StartCoroutine("StartAnim");
    }

    IEnumerator StartAnim()
    {
        camera.GetComponentInChildren<Camera>().enabled = true;
        // The player moves at 20 during the sequence and is set to 50 when it ends.
        PlayerCtrl.self.m_moveSpeed = 20;
        cameraCotainer.animation.Play("start");
        yield return new WaitForSeconds(cameraCotainer.animation["start"].length);
        PlayerCtrl.self.HideFortuneMap();
        cameraCotainer.animation.Play("move");
        yield return new WaitForSeconds(cameraCotainer.animation["move"].length+0.5f);
        cameraCotainer.SetActiveRecursively(false);
        CameraFollow.self.gameObject.transform.position = camera.transform.position;
        CameraFollow.self.gameObject.transform.rotation = camera.transform.rotation;
        PlayerCtrl.self.m_moveSpeed = 50;
    }
}
