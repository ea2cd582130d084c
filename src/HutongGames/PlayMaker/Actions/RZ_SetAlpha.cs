/*
 * Sets the alpha of the MeshRenderer material on the owner target, and optionally on its whole
 * hierarchy, to alpha clamped to 0–1. With everyFrame set it reapplies it on every update, using
 * the transform captured on entry.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("FF2_DevB")]
    public class RZ_SetAlpha : FsmStateAction
    {
        public FsmOwnerDefault owner;
        public FsmFloat alpha;
        public FsmBool everyFrame;
        public FsmBool isRecursive = true;
        private Transform tr;
        private void SetAlpha(Transform trans)
        {
            Renderer renderer = trans.GetComponent<MeshRenderer>();
            if (renderer != null)
            {
                // If the material has no _Color property, its shader is swapped for one that has
                // it, trying a second shader if the first still lacks it, so the colour write
                // below has an alpha to set.
                if (!renderer.material.HasProperty("_Color"))
                    renderer.material.shader = Shader.Find("Unlit/AlphaSelfIllumWithFade");
                if (!renderer.material.HasProperty("_Color"))
                    renderer.material.shader = Shader.Find("BelderoUber/RGB+A/TC/Blend: Alpha");

                // Only alpha changes; RGB keeps the material's current values. Reading
                // renderer.material gives this renderer its own material instance.
                Color newCol = renderer.material.color;
                newCol.a = alpha.Value;
                renderer.material.color = newCol;
            }
        }
        private void RecursiveSetAlpha(Transform trans)
        {
            SetAlpha(trans);
            for (int i = 0; i < trans.childCount; i++)
            {
                SetAlpha(trans.GetChild(i));
                RecursiveSetAlpha(trans.GetChild(i));
            }
        }
        public override void OnEnter()
        {
            tr = Fsm.GetOwnerDefaultTarget(owner).transform;
            // Clamping writes back into the alpha variable itself.
            if (alpha.Value > 1)
                alpha.Value = 1;
            if (alpha.Value < 0)
                alpha.Value = 0;

            if (isRecursive.Value)
            {

                RecursiveSetAlpha(tr);
            }
            else
            {
                SetAlpha(tr);
            }

            if (!everyFrame.Value)
            {
                Finish();
            }
        }
        public override void OnUpdate()
        {
            if (isRecursive.Value)
            {

                RecursiveSetAlpha(tr);
            }
            else
            {
                SetAlpha(tr);
            }
        }
    }
}
