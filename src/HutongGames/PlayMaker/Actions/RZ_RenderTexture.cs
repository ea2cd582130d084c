/*
 * Snapshots a GameObject hierarchy into a new RenderTexture and shows it on a new quad. OnEnter
 * grows the shared Bounds b over the renderers under the owner target and aims an orthographic
 * camera at that box. It renders the box into a texture of the box's size, then builds a quad
 * under TexParent carrying a copy of mat with that texture. The camera object ends deactivated
 * under the main camera.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions {
    public class RZ_RenderTexture : FsmStateAction {
        
        public FsmOwnerDefault gameObject;

        public FsmGameObject TexParent;
        public FsmMaterial mat;

        GameObject go;
        GameObject GO;
        Bounds b;

        /// <summary>
        /// Widens b on x and y only to cover this object's renderer bounds; z keeps its OnEnter
        /// value, and objects without a Renderer add nothing.
        /// </summary>
        void GetBounds(GameObject obj){
            if(obj.GetComponent<Renderer>()){
                Bounds tempB = obj.GetComponent<Renderer>().bounds;
                if(b.max.x < tempB.max.x){
                    b.SetMinMax(b.min, new Vector3(tempB.max.x, b.max.y, b.max.z));
                }
                if(b.min.x > tempB.min.x){
                    b.SetMinMax(new Vector3(tempB.min.x, b.min.y, b.min.z), b.max);
                }
                if(b.max.y < tempB.max.y){
                    b.SetMinMax(b.min, new Vector3(b.max.x, tempB.max.y, b.max.z));
                }
                if(b.min.y > tempB.min.y){
                    b.SetMinMax(new Vector3(b.min.x, tempB.min.y, b.min.z), b.max);
                }
            }
        }

        void RecursiveGetBounds(GameObject obj){
            GetBounds(obj);
            for(int i = 0; i < obj.transform.childCount; i++){
                RecursiveGetBounds(obj.transform.GetChild(i).gameObject);
            }
        }

        public override void OnEnter(){
            GO = Fsm.GetOwnerDefaultTarget(gameObject);
            // b starts as a zero-size box at the owner's position, so that point stays inside the
            // result even if no renderer reaches it.
            b = new Bounds();
            b.min = GO.transform.position;
            b.max = GO.transform.position;
            RecursiveGetBounds(GO.transform.gameObject);
            go = new GameObject();
            go.name = "rendCamFor" + GO.transform.name + UnityEngine.Random.Range(-9000,9000);
            go.AddComponent<Camera>();
            go.layer = 10;
            // The camera sits 500 units behind the box centre on z; with nearClipPlane 300 below,
            // drawing starts 200 units behind the centre.
            go.transform.position = b.center + new Vector3(0,0,-500);
            float sizeX = (b.max-b.min).x;
            float sizeY = (b.max-b.min).y;
            Camera cameraComp = go.GetComponent<Camera>();
            cameraComp.orthographic = true;
            // orthographicSize is half the view height and aspect is width over height, so the
            // view matches the box; e.g. a 4 by 2 box gives size 1 and aspect 2.
            cameraComp.orthographicSize = sizeY/2;
            cameraComp.aspect = sizeX/sizeY;
            cameraComp.backgroundColor = new Color(0,0,0,0);
            // 1024 is 1 << 10, the layer the camera object was put on above, so only objects on
            // layer 10 are drawn.
            cameraComp.cullingMask = 1024;
            cameraComp.clearFlags = CameraClearFlags.SolidColor;
            cameraComp.nearClipPlane = 300;
            cameraComp.farClipPlane = 100000;
            // One pixel per world unit, truncated; e.g. a 12.7 by 5.2 box gives a 12 by 5 texture.
            RenderTexture tex = new RenderTexture((int)sizeX, (int)sizeY, 16, RenderTextureFormat.Default);
            tex.name = "NewRenTex" + GO.transform.name  + UnityEngine.Random.Range(-9000,9000);
            cameraComp.targetTexture = tex;
            cameraComp.Render();
            tex.Create();
            GameObject rendTexObj = new GameObject();
            rendTexObj.AddComponent<MeshFilter>();
            rendTexObj.AddComponent<MeshRenderer>();
            // Parenting to GO first places the quad 50 units toward the camera from GO;
            // reparenting to TexParent then keeps that world position.
            rendTexObj.transform.parent = GO.transform;
            rendTexObj.transform.localPosition = new Vector3(0,0,-50);
            rendTexObj.transform.parent = TexParent.Value.transform;
            rendTexObj.name = GO.transform.name + "_REND";
            rendTexObj.SetActive(true);
            MeshRenderer rendTexObjComp = rendTexObj.GetComponent<MeshRenderer> ();
            rendTexObjComp.material = new Material(mat.Value);
            rendTexObjComp.material.mainTexture = tex;
            MeshFilter rendTexMeshComp = rendTexObj.GetComponent<MeshFilter> ();
            Mesh newMesh = new Mesh();
            newMesh.name = tex.name + "_Mesh";
            Vector3[] vertices = new Vector3[4];
            Vector2[] uvs;
            Vector2 tempVec = new Vector2(sizeX, sizeY);
            uvs = new Vector2[4]{new Vector2(0,0),new Vector2(0,1),new Vector2(1,1),new Vector2(1,0)};
            vertices = new Vector3[4]{-tempVec/2,new Vector2(-tempVec.x/2, tempVec.y/2),tempVec/2,new Vector2(tempVec.x/2, -tempVec.y/2)};
            
            // Shifts the corners by the box centre's offset from GO, so the quad lines up with the
            // captured area rather than with GO's pivot.
            for(int a = 0; a < 4; a++){
                vertices[a] += b.center - GO.transform.position;
            }
            
            int[] tri = {0,1,2,0,2,3};
            newMesh.vertices = vertices;
            newMesh.uv = uvs;
            newMesh.triangles = tri;
            rendTexMeshComp.mesh = newMesh;
            go.SetActive(false);
            go.transform.parent = Camera.main.transform;
            Finish();
        }
    }
}
