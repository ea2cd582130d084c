/*
 * Turns a mesh object, and by default its whole child tree, into a tinted silhouette. Each
 * MeshRenderer found gets a copy of its material switched to a silhouette shader, colored and
 * given back its main texture, and its object is renamed SHADOW. Before that, the children named
 * in namesForDestroy are destroyed. With everyFrame set, the same pass repeats on each update
 * against the transform cached in OnEnter.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions {

    [ActionCategory("FF2_Oleg")]
    public class RZ_CreateShadowObject : FsmStateAction   
    {
        public FsmBool isRecursive = true;
        public FsmBool everyFrame = false;

        public FsmOwnerDefault obj;
        public FsmColor color;

        [UIHint(UIHint.Variable)]
        public FsmArray namesForDestroy;

        Transform tr;

        Material oldMat;
        Material newMat;

        MeshRenderer thisRenderer;

        Shader shdr;

        public override void OnEnter()
        {
            // The shader is looked up by name once per entry and shared by every material made.
            shdr = Shader.Find("BelderoUber/RGB+A/TC/Color: Silhouette Alpha");
            tr = Fsm.GetOwnerDefaultTarget(obj).transform;
            for(int i = 0; i < namesForDestroy.Length; i++)
            {
                // Destroy takes effect at the end of the frame, so the material pass below still
                // visits these children.
                Object.Destroy(tr.gameObject.FindChild(namesForDestroy.Get(i).ToString()).gameObject);
            }
            
            if (isRecursive.Value) {
                RecursiveCreateShadowObject(tr);
            } else {
                CreateShadowObject(tr);
            }

            if (!everyFrame.Value)
                Finish();
        }

        public override void OnUpdate()
        {
            if (isRecursive.Value) {
                RecursiveCreateShadowObject(tr);
            } else {
                CreateShadowObject(tr);
            }
        }

        void CreateShadowObject(Transform trans)
        {
            thisRenderer = trans.GetComponent<MeshRenderer>();

            if (thisRenderer != null)
            {
                trans.name = "SHADOW";

                // Renderer.material gives this renderer its own instance. That instance is copied
                // here and destroyed below once it has been replaced.
                oldMat = thisRenderer.material;

                // Both branches copy the material and set the shader. This one also reassigns
                // _MainTex_Alpha from the old material.
                if(oldMat.HasProperty("_MainTex_Alpha")) {
                    newMat = new Material(oldMat);
                    newMat.shader = shdr;
                    newMat.SetTexture("_MainTex_Alpha", oldMat.GetTexture("_MainTex_Alpha"));
                }
                else
                {
                    newMat = new Material(oldMat);
                    newMat.shader = shdr;
                }

                // Produces a name like SHADOW_ID1234_mat. The exclusive upper bound of the random
                // part varies from 32717 to 33144.
                newMat.name = string.Format("{0}_ID{1}_mat", trans.name, Random.Range(0, 32767 + Random.Range(-50,378)));
                newMat.color = color.Value;
                newMat.mainTexture = oldMat.mainTexture;
                thisRenderer.material = newMat;
                // The replaced instance is no longer used.
                Object.Destroy(oldMat);
            }
        }

        /// <summary>
        /// Depth first: the node itself, then each child subtree in index order.
        /// </summary>
        void RecursiveCreateShadowObject(Transform trans)
        {
            CreateShadowObject(trans);

            for (int i = 0; i < trans.childCount; i++)
                RecursiveCreateShadowObject(trans.GetChild(i));
        }
    }
}
