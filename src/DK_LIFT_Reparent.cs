using UnityEngine;
using DG.Tweening;

/// <summary>
/// Holds no behaviour; the class is empty.
/// </summary>
public class DK_LIFT_Reparent : MonoBehaviour {

    // Use this for initialization
    void Start () {
		
	}
		
	// Update is called once per frame
	void Update () {
		
	}
}
