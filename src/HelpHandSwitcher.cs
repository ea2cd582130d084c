/*
 * Disables the PlayMakerFSM on this object at Start when the stored int Total/DisableHelpHand
 * equals 1.
 */
using UnityEngine;

public class HelpHandSwitcher : MonoBehaviour {
	void Start () {
       if (PlayerPrefs.GetInt("Total/DisableHelpHand")==1) {
            GetComponent<PlayMakerFSM>().enabled = false;
        }
	}
}
