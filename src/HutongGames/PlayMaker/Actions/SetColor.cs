/*
 * PlayMaker action that sets the color of the target's MeshRenderer material, either once on entry
 * or every frame while everyFrame is true.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    public class SetColor : FsmStateAction
    {
        public FsmOwnerDefault obj;

        public FsmColor color;

        public FsmBool everyFrame;

        /// <summary>
        /// Resolved once in OnEnter and reused by OnUpdate.
        /// </summary>
        private GameObject _go;

        private void DoSetColor(GameObject go, Color color) {
            MeshRenderer meshRenderer = go.GetComponent<MeshRenderer>();
            // Reading .material gives the renderer its own material instance, so objects sharing
            // the material keep their color. Objects with no renderer or no _Color property are
            // left as they are.
            if (meshRenderer != null && meshRenderer.material.HasProperty("_Color"))
            {
                meshRenderer.material.color = color;
            }
        }

        public override void OnEnter() {
            _go = base.Fsm.GetOwnerDefaultTarget(obj);
            DoSetColor(_go, color.Value);
            if (!everyFrame.Value) {
                base.Finish();
            }
        }

        public override void OnUpdate() {
            DoSetColor(_go, color.Value);
        }
    }
}
