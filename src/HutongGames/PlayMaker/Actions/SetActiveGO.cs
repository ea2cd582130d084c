/*
 * PlayMaker action that sets the owner-default target's active flag to IsActive on state entry and
 * finishes at once.
 */
namespace HutongGames.PlayMaker.Actions
{
    public class SetActiveGO : FsmStateAction
    {
        [RequiredField]
        public FsmOwnerDefault gameObject;
        [RequiredField]
        public FsmBool IsActive;

        public override void OnEnter() {
            // A missing target is skipped, but the action still finishes.
            if (base.Fsm.GetOwnerDefaultTarget(this.gameObject) != null) {
                base.Fsm.GetOwnerDefaultTarget(this.gameObject).SetActive(this.IsActive.Value);
            }
            base.Finish();
        }

        public override void OnExit() {
            base.Finish();
        }
    }
}
