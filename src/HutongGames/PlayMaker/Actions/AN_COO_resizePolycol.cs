/*
 * Scales the first path of the owner's PolygonCollider2D by koef around the collider's local
 * origin; koef 0.5 turns point (2, 4) into (1, 2).
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
  public class AN_COO_resizePolycol : FsmStateAction
  {
    public override void OnEnter()
    {
      GameObject proxy = this.Fsm.GetOwnerDefaultTarget(this.owner);
      try
      {
        Vector2[] path = proxy.GetComponent<PolygonCollider2D>().GetPath(0);
        for (int index = 0; index < path.Length; ++index)
          path[index] *= this.koef.Value;
        // GetPath returns a new array, so the scaled points take effect only through SetPath.
        proxy.GetComponent<PolygonCollider2D>().SetPath(0, path);
        this.Finish();
      }
      catch (System.Exception)
      {
        // An owner without a collider ends up here, and the action still finishes.
        Debug.Log("noPolyCol!");
        this.Finish();
      }
    }

    public FsmOwnerDefault owner;
    public FsmFloat koef;
  }
}
