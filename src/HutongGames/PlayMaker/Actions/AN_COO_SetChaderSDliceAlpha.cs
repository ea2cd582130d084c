/*
 * When sliceCount is below 4, makes the owner's three masked colors fully transparent. It then
 * logs the count and finishes in the same step.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
  public class AN_COO_SetChaderSDliceAlpha : FsmStateAction
  {
    public override void OnEnter()
    {
      if (this.sliceCount.Value < 4)
      {
        GameObject proxy = this.Fsm.GetOwnerDefaultTarget(this.owner);
        // Reading renderer.material gives this renderer its own material instance, so other
        // objects sharing the material are unaffected.
        proxy.GetComponent<Renderer>().material.SetColor("_MaskedColor", Color.clear);
        proxy.GetComponent<Renderer>().material.SetColor("_MaskedColor2", Color.clear);
        proxy.GetComponent<Renderer>().material.SetColor("_MaskedColor3", Color.clear);
      }
      Debug.Log(this.sliceCount.Value.ToString() + " slicecpoutn");
      this.Finish();
    }

    public FsmOwnerDefault owner;
    public FsmInt sliceCount;
  }
}
