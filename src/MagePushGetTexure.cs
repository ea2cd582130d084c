/*
 * On Start, assigns PushNotificationState.banner to the Renderer's shared material, which changes
 * every object using that material; nothing happens without a Renderer.
 */
using UnityEngine;

using ZalteRex.Services.Push;

public class MagePushGetTexure : MonoBehaviour {

	void Start () {
        
        //
        // Texture2D
        //

        Renderer renderer = gameObject.GetComponent<Renderer>();

        if (renderer != null)
            renderer.sharedMaterial.mainTexture = PushNotificationState.banner;
	}

}
