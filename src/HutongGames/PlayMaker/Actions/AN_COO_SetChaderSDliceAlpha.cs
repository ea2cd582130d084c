using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
  public class AN_COO_SetChaderSDliceAlpha : FsmStateAction
  {
    public AN_COO_SetChaderSDliceAlpha()
    {
    }

    public override void OnEnter()
    {
      // Below four slices, all three mask colours are set to fully transparent black. With four or
      // more, the material is left as it is.
      if ((int) this.sliceCount.Value < 4)
      {
        GameObject proxy = this.Fsm.GetOwnerDefaultTarget(this.owner);
        proxy.GetComponent<Renderer>().material.SetColor("_MaskedColor", new Color(0.0f, 0.0f, 0.0f, 0.0f));
        proxy.GetComponent<Renderer>().material.SetColor("_MaskedColor2", new Color(0.0f, 0.0f, 0.0f, 0.0f));
        proxy.GetComponent<Renderer>().material.SetColor("_MaskedColor3", new Color(0.0f, 0.0f, 0.0f, 0.0f));
      }
      Debug.Log((object) (this.sliceCount.Value.ToString() + " slicecpoutn"));
      this.Finish();
    }

    public FsmOwnerDefault owner;
    public FsmInt sliceCount;
  }
}
