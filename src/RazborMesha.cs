/*
 * Copies this object's mesh UVs, second UVs, vertices and triangles into public arrays at Start or
 * from the context menu, doing nothing without a mesh.
 */
using UnityEngine;
 
public class RazborMesha : MonoBehaviour {
    public Vector2[] uv;
    public Vector2[] uv1;
    public Vector3[] vert;
    public int[] tria;
    public bool saveMesh;
    [ContextMenu("start")]
    void Start()
    {
        MeshFilter mf = GetComponent<MeshFilter>();
        if (!mf) return;
     
     Mesh m =  mf.mesh;
        if (!m) return;
     uv = m.uv; 
     vert = m.vertices;
     uv1 = m.uv2;
     tria = m.triangles;
    }
}
