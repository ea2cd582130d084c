/*
 * Fades a renderer's color alpha in or out over time seconds after delay, then removes itself.
 * Start sets the starting alpha (0 to appear, 1 to disappear) and stamps the start time that
 * Update measures from.
 */
using UnityEngine;

public class AG_CAK_Appear_Disappear : MonoBehaviour {
    public bool appear;
    public float time = 1;
    public float delay;
    public string colorPropName = "_Color";

    private Material mat;
    private float t;

	// Use this for initialization
	void Start () {
        mat = GetComponent<Renderer>().material;
        mat.SetColor(colorPropName, appear ? new Color(1.0f, 1.0f, 1.0f, 0.0f) : Color.white);
        t = Time.timeSinceLevelLoad;
    }
	
	// Update is called once per frame
	void Update () {
        // Fraction of the fade done: with time 1 and delay 0.5, 1 s after Start this gives 0.5, so
        // alpha is 0.5 either way.
        float t1 = (Time.timeSinceLevelLoad - t - delay) / time;
        if (t1 < 0)
            return;
        if (t1 < 1)
            mat.SetColor(colorPropName, Color.Lerp(new Color(1.0f, 1.0f, 1.0f, 0.0f), Color.white, appear ? t1 : 1 - t1));
        else
        {
            mat.SetColor(colorPropName, appear ? Color.white : new Color(1.0f, 1.0f, 1.0f, 0.0f));
            DestroyObject(this);
        }
    }
}
