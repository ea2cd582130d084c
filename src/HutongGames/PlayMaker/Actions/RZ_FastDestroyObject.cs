/*
 * Destroys one object after unparenting it, can detach its children so they remain, and finishes
 * in the same frame.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("FF2_Tomas")]
    [Tooltip("Destroys a Game Object in 1 frame")]
    public class RZ_FastDestroyObject: FsmStateAction
    {
        [Tooltip("The GameObject to destroy.")]
        [RequiredField]
        public FsmGameObject gameObject;
        
        [Tooltip("Detach children before destroying the Game Object.")]
        public FsmBool detachChildren;

        public override void Reset()
        {
            gameObject = null;
        }

        public override void OnEnter()
        {
            var go = gameObject.Value;

            if (go != null)
            {
                // Unparenting removes the object from its parent's children at once, even though
                // Destroy itself waits until the end of the frame.
                go.transform.parent = null;
                Object.Destroy(go);
                if (detachChildren.Value)
                {
                    go.transform.DetachChildren();
                }
            }

            Finish();
        }
    }
}
