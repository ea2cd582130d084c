/*
 * Moves one buffered object into each active child of the owner. Each object is taken as the first
 * child of foodBuffer, placed at local position (0, 0, -10) with scale 0.1, and activated.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
  public class AN_SPA_CountControlo : FsmStateAction
  {
    public FsmOwnerDefault owner;
    public FsmGameObject foodBuffer;
    public FsmInt count;
    private GameObject _go;
    private Transform trans;

    public override void OnEnter()
    {
      this._go = this.Fsm.GetOwnerDefaultTarget(this.owner);
      for (int index = 0; index < this._go.transform.childCount; ++index)
      {
        if (this._go.transform.GetChild(index).gameObject.activeInHierarchy)
        {
          this.trans = this.foodBuffer.Value.transform.GetChild(0);
          // Reparenting takes the object out of the buffer, so the next GetChild(0) returns the
          // next buffered object.
          this.trans.SetParent(this._go.transform.GetChild(index));
          this.trans.localPosition = new Vector3(0.0f, 0.0f, -10f);
          this.trans.localScale = Vector3.one * 0.1f;
          this.trans.gameObject.SetActive(true);
        }
      }
      this.Finish();
    }
  }
}
