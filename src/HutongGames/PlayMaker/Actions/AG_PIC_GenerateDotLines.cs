/*
 * PlayMaker action that builds count dotted lines around the pizza's position, evenly spaced
 * starting from angle. Each line gets its own material copied from ExMat's shader, texture and
 * color, plus a disabled PlayMakerFSM. Lines are parented under ParentForLines in creation order,
 * and the slicing and hand actions later read them by child index.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Caltavel_CAKE")]
    public class AG_PIC_GenerateDotLines : FsmStateAction
    {
        public FsmOwnerDefault Pizza;
        public FsmFloat angle;
        public FsmInt count;
        public FsmGameObject ParentForLines;
        public Material ExMat;

        public override void OnEnter()
        {
            Transform go = Fsm.GetOwnerDefaultTarget(Pizza).transform;
            // Count 6 gives 60 degrees between lines.
            float ang = 360f / count.Value;
            Texture tex = go.GetComponent<MeshRenderer>().material.mainTexture;
            Vector2 size = new Vector2(tex.width, tex.height);
            AG_MeshGen AGM = AG_MeshGen.instance;
            for (int i = 0; i < count.Value; i++)
            {
                Transform tr = new GameObject().transform;
                tr.position = go.position + Vector3.back;
                // The mesh is built for angle + ang*i while the object is turned by 90 minus that.
                // For example, angle 0, count 6 and i 1 give a 60 degree line rotated 30 degrees.
                tr.Rotate(Vector3.forward * (90 - (angle.Value + ang * i)));
                tr.gameObject.AddComponent<MeshFilter>().mesh = AGM.GenerateDottedLine(go.gameObject, size, Vector2.one / 2, angle.Value + ang * i, ExMat.mainTexture.width, ExMat.mainTexture.height, 0.2f);
                Material mat = new Material(ExMat.shader);
                mat.mainTexture = ExMat.mainTexture;
                mat.color = ExMat.color;
                tr.gameObject.AddComponent<MeshRenderer>().material = mat;
                // The FSM stays disabled until the slicing step assigns a template and enables it
                // when this line becomes active.
                tr.gameObject.AddComponent<PlayMakerFSM>().enabled = false;
                tr.parent = ParentForLines.Value.transform;
                // Set after parenting, so the triple y stretch is relative to the parent.
                tr.localScale = new Vector3(1f, 3f, 1f);
            }
            Finish();
        }
    }
}
