/*
 * Destroys each direct child of the target GameObject (the owner or a chosen object) on entering
 * the state, then finishes. Destroying a child also removes its own children.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [Tooltip("Verification is anim plaing")]
    public class DestroyAllChildrenGO : FsmStateAction
    {
        public FsmOwnerDefault gameObject;
        public override void OnEnter()
        {
            GameObject target = Fsm.GetOwnerDefaultTarget(gameObject);
            int count = target.transform.childCount;
            if (count > 0)
            {
                // The loop runs from the last index down to 0, using the child count read once
                // before the loop.
                for (int i = count - 1; i >= 0; i--)
                {
                    GameObject go = target.transform.GetChild(i).gameObject;
                    GameObject.Destroy(go);
                }
            }
            Finish();
        }
    }


}
