/*
 * Adds one to the saved Total/IAPwait count every 1/speed seconds while this component updates.
 */
using UnityEngine;

public class RZ_TimeToPurchaseInIapForm : MonoBehaviour {
	private float ticker;
	public float speed = 1f;
	
	private void Update(){
		ticker += Time.deltaTime;
		// With speed 2 this fires every 0.5 seconds; speed 0 gives infinity, so it never fires.
		if( ticker >= 1f/speed ){
			PlayerPrefs.SetInt("Total/IAPwait", PlayerPrefs.GetInt("Total/IAPwait") + 1);
			ticker = 0;
		}
	}
}
