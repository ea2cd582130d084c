/*
 * Computes a target x next to the owner's local x. It steps delta * k left when the owner is above
 * local y 0 and right otherwise. Example: delta 5, k 2, x 10, y 3 gives 0.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
  public class AN_COO_SetDirectionMoveTo : FsmStateAction
  {
    public override void OnEnter()
    {
      GameObject proxy = this.Fsm.GetOwnerDefaultTarget(this.owner);
      // An owner with no children forces k to 1 and writes that back to the variable.
      if (proxy.transform.childCount < 1)
        this.k.Value = 1f;
      if (proxy.transform.localPosition.y > 0f)
        this.outDelta.Value = -this.delta.Value * this.k.Value + proxy.transform.localPosition.x;
      else
        this.outDelta.Value = this.delta.Value * this.k.Value + proxy.transform.localPosition.x;
      this.Finish();
    }

    public FsmOwnerDefault owner;
    public FsmFloat delta;
    public FsmFloat outDelta;
    public FsmFloat k;
  }
}
