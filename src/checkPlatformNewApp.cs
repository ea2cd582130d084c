/*
 * Calls SetActive(true) on its own GameObject when Start runs.
 */
using UnityEngine;

public class checkPlatformNewApp : MonoBehaviour {

    void Start () {
        gameObject.SetActive(true);
	}


}
