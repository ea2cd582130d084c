/*
 * Walks down the hierarchy from the target, taking one child per entry in childIndexes, and stores
 * the GameObject it ends on. Any exception along the way is swallowed, and store keeps its old
 * value.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [Tooltip("Gets the Child of a GameObject by Index.\nE.g., O to get the first child. HINT: Use this with an integer variable to iterate through children.")]
    public class GetChildNumNum : FsmStateAction
    {
        [Tooltip("The GameObject to search.")]
        [RequiredField]
        public FsmOwnerDefault gameObject;

        [Tooltip("The index of the child to find.")]
        [RequiredField]
        public FsmInt[] childIndexes;

        [UIHint(UIHint.Variable)]
        [Tooltip("Store the child in a GameObject variable.")]
        [RequiredField]
        public FsmGameObject store;

        public override void OnEnter()
        {
            // Failures land in the empty catch: a null target, a node with no children (modulo by
            // zero) or a negative index.
            try
            {
                store.Value = DoGetChildNum(Fsm.GetOwnerDefaultTarget(gameObject));
            }
            catch
            {
            }
            Finish();

        }

        GameObject DoGetChildNum(GameObject go)
        {
            foreach (FsmInt childIndex in childIndexes)
            {
                // Each index wraps by the current child count, so with 4 children an index of 6
                // picks 6 % 4 = 2, the third child. An index of -1 stays -1 and makes GetChild
                // throw.
                go = go.transform.GetChild(childIndex.Value % go.transform.childCount).gameObject;
            }
            
            return go;
        }

    }
}
