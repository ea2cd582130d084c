/*
 * Reparents the target under parent, or moves it to the scene root when parent resolves to
 * nothing, then optionally zeroes its local position and rotation.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions {
    [ActionCategory("FF2_DevAB")]
    [Tooltip("Sets the Parent of a Game Object.")]
    public class RZ_SetParent : FsmStateAction {
        
        [Tooltip("The Game Object to parent.")]
        [RequiredField]
        public FsmOwnerDefault gameObject;

        [Tooltip("The new parent for the Game Object.")]
        public FsmOwnerDefault parent;

        [Tooltip("Set the local position to 0,0,0 after parenting.")]
        public FsmBool resetLocalPosition;

        [Tooltip("Set the local rotation to 0,0,0 after parenting.")]
        public FsmBool resetLocalRotation;

        public override void Reset() {
            gameObject = null;
            parent = null;
            resetLocalPosition = null;
            resetLocalRotation = null;
        }

        public override void OnEnter() {
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
            // If the target is missing, nothing is changed, but the action still finishes.
            if (go != null) {
                // Assigning transform.parent keeps the world position, rotation and scale, so the
                // local values change unless they are reset below.
                go.transform.parent = Fsm.GetOwnerDefaultTarget(parent) != null ? Fsm.GetOwnerDefaultTarget(parent).transform : null;

                if (resetLocalPosition.Value) {
                    go.transform.localPosition = Vector3.zero;
                }

                if (resetLocalRotation.Value) {
                    go.transform.localRotation = Quaternion.identity;
                }
            }

            Finish();
        }
    }
}
