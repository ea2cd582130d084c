/*
 * Sets a camera's orthographic size and position from its aspect ratio on Awake, then activates a
 * list of objects. Wider screens keep their current position plus the configured shift, and
 * narrower ones are recentred at the origin. The camera is this object's own when CorrectThisCam
 * is set, otherwise the main camera.
 */
using UnityEngine;

public class CorrectCameraSizeAndPos : MonoBehaviour {

    public float CameraXShift = 0;
    public float CameraYShift = 0;
    public bool CorrectThisCam = false;
    public GameObject[] SetActiveGameObjects = null;

    /// <summary>
    /// Aspect bands: 16:9 (about 1.78) falls in the first branch, 3:2 (1.5) in the second, and 4:3
    /// (about 1.33) in the last. The shift is added to the current position, so each call moves the
    /// camera again.
    /// </summary>
    void CorrectCameraSizeAndPosFunc(Camera cam) {
        float camAspect = cam.aspect;
        if (camAspect >= 1.7f) {
            cam.transform.position += new Vector3(CameraXShift, CameraYShift, 0);
            cam.orthographicSize = 681;
        }
        else if (camAspect >= 1.49f) {
            cam.transform.position += new Vector3(CameraXShift, CameraYShift, 0);
            cam.orthographicSize = 683;
        }
        else {
            // Keeps the existing z so the camera stays at its depth.
            cam.transform.position = new Vector3(0,0,cam.transform.position.z);
            cam.orthographicSize = 768;
        }
    }

    void Awake() {
        if (CorrectThisCam) {
            Camera curCam = transform.GetComponent<Camera>();
            CorrectCameraSizeAndPosFunc(curCam);
        }
        else {
            Camera cam = Camera.main;
            CorrectCameraSizeAndPosFunc(cam);
        }

        if (SetActiveGameObjects!=null && SetActiveGameObjects.Length>0) {
            for (int i = 0; i < SetActiveGameObjects.Length; i++) {
                // Null or destroyed entries are skipped.
                if (SetActiveGameObjects[i]) {
                    SetActiveGameObjects[i].SetActive(true);
                }
            }
        }
    }
}
