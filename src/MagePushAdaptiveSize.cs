/*
 * Sizes the attached orthographic camera once in Awake from its aspect ratio.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
[DisallowMultipleComponent]
public class MagePushAdaptiveSize : MonoBehaviour {

    public float baseCamSizePortrait    = 900;
    public float baseCamSizeLandscape   = 550;

    void Awake () {
        Camera c = GetComponent<Camera>();

        // For a 16:9 landscape screen this gives 4/3*550/1.778 = 412.5, and for a 9:16 portrait
        // screen it gives 3/4*900/0.5625 = 1200.
        if (c.aspect >= 1)
            c.orthographicSize = 4f / 3 * baseCamSizeLandscape / c.aspect;
        else
            c.orthographicSize = 3f / 4 * baseCamSizePortrait / c.aspect;
    }
}
