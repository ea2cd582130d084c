/*
 * Fades the colour of the owner target, or of its whole hierarchy, from a start colour to ToColor
 * over time, on Renderer materials and UI Image materials. OnEnter takes the start colour from
 * FromColor or reads it from the hierarchy. The first update only counts objects that have a
 * material; later updates lerp each of them. The action finishes, sending finishEvent, once the
 * blend reaches 1. currentTime and lerpTime are shared by all objects in a pass.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using UnityEngine.UI;

namespace HutongGames.PlayMaker.Actions
{
[ActionCategory("FF2_DevA")]

public class RZ_SetColor : FsmStateAction
{
    public FsmOwnerDefault GO;
    public bool FromSelfColor;
    public bool isRecursive;
    public FsmColor FromColor, ToColor;
    public FsmFloat time;
    float fromR, fromG, fromB, fromA;
    float currentTime, R, G, B, A, lerpTime;
    Material material;
    Renderer renderer;
    Image image;
    public FsmEvent finishEvent;
    [HasFloatSlider(0f, 1f)]
    public FsmFloat TextureInfluence = 1f;
    GameObject gameObject;
    int childCount = 0;
    int updateCount = 0;
    Color startColor = Vector4.zero;
    public override void OnEnter()
    {
        currentTime = lerpTime = 0;
        childCount = updateCount = 0;
        startColor = Vector4.zero;
        gameObject = Fsm.GetOwnerDefaultTarget(GO);
        // The walk leaves startColor holding the colour of the last object visited that has a
        // _Color, not the root's; if none has one it stays transparent black.
        RecursiveGetStartColor(gameObject);
        if (FromSelfColor)
        {
            fromR = startColor.r;
            fromG = startColor.g;
            fromB = startColor.b;
            fromA = startColor.a;
        }
        else
        {
            fromR = FromColor.Value.r;
            fromG = FromColor.Value.g;
            fromB = FromColor.Value.b;
            fromA = FromColor.Value.a;
        }
    }
    public override void OnUpdate()
    {
        updateCount++;
        if (isRecursive)
        {
            RecursiveSetColorByTime(gameObject);
        }
        else
        {
            SetColorByTime(gameObject);
        }
    }
    void RecursiveSetColorByTime(GameObject go)
    {
        SetColorByTime(go);
        for (int i = 0; i < go.transform.childCount; i++)
        {
            RecursiveSetColorByTime(go.transform.GetChild(i).gameObject);
        }
    }
    void GetStartColor(GameObject go)
    {
        Renderer renderer = go.GetComponent<Renderer>();
        Image image = go.GetComponent<Image>();
        if (image || renderer)
        {
            if (image)
            {
                // For an Image the Graphic colour is read rather than the material's, though the
                // material must still have _Color.
                if (image.material && image.material.HasProperty("_Color"))
                    startColor = image.color;
            }
            else
            {
                if (renderer.material && renderer.material.HasProperty("_Color"))
                {
                    startColor = renderer.material.color;
                }
            }
        }
    }
    void RecursiveGetStartColor(GameObject go)
    {
        GetStartColor(go);
        for (int i = 0; i < go.transform.childCount; i++)
        {
            RecursiveGetStartColor(go.transform.GetChild(i).gameObject);
        }
    }
    void SetColorByTime(GameObject go)
    {
        renderer = go.GetComponent<Renderer>();
        image = go.GetComponent<Image>();
        if (image || renderer)
        {
            // A Renderer takes precedence over an Image when an object has both.
            material = (!renderer) ? image.material : renderer.material;
            if (material)
            {
                if (updateCount == 1)
                {
                    // After the first update, childCount equals the number of objects with a
                    // material; it scales the duration below.
                    childCount++;
                }
                else
                {
                    if (!material.HasProperty("_Color"))
                    {
                        material.shader = Shader.Find("BelderoUber/RGB+A/TC/Color: Silhouette Alpha");
                    }
                    if (!FromSelfColor)
                        material.color = new Color(fromR, fromG, fromB, fromA);
                    // currentTime grows by deltaTime once per object per frame, and the divisor is
                    // time × childCount, so the whole fade lasts about time seconds; e.g. with 4
                    // objects and time 2, each frame adds 4 × deltaTime toward 8.
                    currentTime += Time.deltaTime;
                    lerpTime = currentTime / (time.Value * childCount);
                    // Mathf.Lerp clamps lerpTime to 0–1, so colours stop at ToColor and never
                    // overshoot.
                    R = Mathf.Lerp(fromR, ToColor.Value.r, lerpTime);
                    G = Mathf.Lerp(fromG, ToColor.Value.g, lerpTime);
                    B = Mathf.Lerp(fromB, ToColor.Value.b, lerpTime);
                    A = Mathf.Lerp(fromA, ToColor.Value.a, lerpTime);
                    material.color = new Color(R, G, B, A);
                    // Once lerpTime reaches 1 the action finishes once; further objects in the same
                    // frame only take the colour.
                    if (lerpTime >= 1f && !Finished)
                    {
                        CustomFinish();
                    }
                }
            }
        }
    }
    void CustomFinish()
    {
        Finish();
        if (finishEvent != null)
            Fsm.Event(finishEvent);
    }
}
}
