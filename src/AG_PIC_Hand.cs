/*
 * Plays a hint hand that slides along one dotted line. math reads the line's two world endpoints
 * into p1 and p2 and returns the total duration. go then runs a coroutine that fades the hand in
 * at p2, tweens it to p1 and fades it out. Move reads p1 and p2, so math must run before go. Stop
 * cancels the sequence by replacing each renderer's AG_CAK_Appear_Disappear components with a 0.01
 * s one whose appear is false.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class AG_PIC_Hand : MonoBehaviour
{
    public GameObject DotLine;
    public float speed;
    public float appearTime;
    public float zPos;

    Vector2 p1;
    Vector2 p2;

    public void go()
    {
        StartCoroutine(Move());
    }

    public void Stop()
    {
        // Only coroutines and fades stop here; a DOMove already started keeps running.
        StopAllCoroutines();
        // Every child renderer has its existing AG_CAK_Appear_Disappear components destroyed
        // before the short hide is added.
        foreach (Renderer item in GetComponentsInChildren<Renderer>())
        {
            foreach (AG_CAK_Appear_Disappear old in item.GetComponents<AG_CAK_Appear_Disappear>())
                Destroy(old);
            AG_CAK_Appear_Disappear an = item.gameObject.AddComponent<AG_CAK_Appear_Disappear>();
            an.appear = false;
            an.time = 0.01f;
        }
    }

    public float math()
    {
        Transform go = DotLine.transform;
        p1 = go.transform.position;
        Vector3[] vertArray = go.GetComponent<MeshFilter>().mesh.vertices;
        // Line length in mesh units is the x span from vertex 0 to vertex 2; it is then scaled by
        // the line's world x scale.
        float length = vertArray[2].x - vertArray[0].x;
        AG_MeshGen AGM = AG_MeshGen.instance;
        Vector2 v2 = AGM.RotateV2(Vector2.right, -go.rotation.eulerAngles.z);
        p2 = p1 + v2 * length * go.lossyScale.x;
        // Total time is fade-in plus travel plus fade-out. For example, appearTime 0.5, distance 4
        // and speed 2 give 1 + 2 = 3 seconds. speed must be nonzero.
        return 2* appearTime + (p2 - p1).magnitude / speed;
    }

    IEnumerator Move()
    {
        transform.position = new Vector3(p2.x, p2.y, zPos);
        Appear();
        yield return new WaitForSeconds(appearTime);
        // The tween and the wait below use the same duration, so DisAppear starts as the hand
        // reaches p1.
        transform.DOMove(new Vector3(p1.x, p1.y, zPos), (p2 - p1).magnitude / speed);
        yield return new WaitForSeconds((p2 - p1).magnitude / speed);
        DisAppear();
        yield return new WaitForSeconds(appearTime);
    }

    void Appear()
    {
        foreach (Renderer item in GetComponentsInChildren<Renderer>())
        {
            AG_CAK_Appear_Disappear an = item.gameObject.AddComponent<AG_CAK_Appear_Disappear>();
            an.appear = true;
            an.time = appearTime;
        }
    }

    void DisAppear()
    {
        foreach (Renderer item in GetComponentsInChildren<Renderer>())
        {
            AG_CAK_Appear_Disappear an = item.gameObject.AddComponent<AG_CAK_Appear_Disappear>();
            an.appear = false;
            an.time = appearTime;
        }
    }
}
