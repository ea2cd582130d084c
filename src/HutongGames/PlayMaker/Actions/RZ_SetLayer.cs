/*
 * Sets layer on each listed target and, when isRecursive is set, on every descendant. It runs on
 * entry and, with everyFrame set, again every update, resolving the targets each time.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [Tooltip("Recursive sets a Game Object's Layer.")]
    public class RZ_SetLayer : FsmStateAction
    {
        [RequiredField]
        public FsmOwnerDefault[] gameObject;
        /// <summary>
        /// layer is a plain int chosen from the editor's layer list, so it cannot be bound to an
        /// FSM variable.
        /// </summary>
        [UIHint(UIHint.Layer)] 
        public int layer;
        public FsmBool isRecursive;
        public FsmBool everyFrame;
       
        GameObject GO;
        public override void OnEnter()
        {
            for (int i = 0; i < gameObject.Length; i++)
            {
                GO = Fsm.GetOwnerDefaultTarget(gameObject[i]);
                DoSetLayer(GO);
                if (isRecursive.Value)
                {
                    RecursiveDoSetLayer(GO);
                }
            }
            if (!everyFrame.Value)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            for (int i = 0; i < gameObject.Length; i++)
            {
                GO = Fsm.GetOwnerDefaultTarget(gameObject[i]);
                DoSetLayer(GO);
                if (isRecursive.Value)
                {
                    RecursiveDoSetLayer(GO);
                }
            }
        }

        void DoSetLayer(GameObject go)
        {
            go.layer = layer;
        }

        /// <summary>
        /// Depth-first walk that sets the object itself and then each child subtree.
        /// </summary>
        void RecursiveDoSetLayer(GameObject go)
        {
            DoSetLayer(go);
            for (int j = 0; j < go.transform.childCount; j++)
            {
                RecursiveDoSetLayer(go.transform.GetChild(j).gameObject);
            }
        }
    }
}
