/*
 * Picks a random entry of value into result. It then overwrites the pick with a fixed count when
 * the owner is one of three named control objects: 6 for cabbage and orange, 4 for onion. Integer
 * Random.Range excludes its upper bound, so the index stays inside the array.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
  public class AN_COO_randomValue : FsmStateAction
  {
    public override void OnEnter()
    {
      GameObject proxy = this.Fsm.GetOwnerDefaultTarget(this.owner);
      int index = Random.Range(0, this.value.Length);
      this.result.Value = this.value[index].Value;
      // These overrides run after the random pick, so for these names the pick is discarded.
      switch (proxy.name)
      {
        case "CABBAGE_PERS_CONTROL_FOOD":
          this.result.Value = 6;
          break;
        case "ONION_PERS_CONTROL_FOOD":
          this.result.Value = 4;
          break;
        case "ORANGE_PERS_CONTROL_FOOD":
          this.result.Value = 6;
          break;
      }
      this.Finish();
    }

    public FsmOwnerDefault owner;
    public FsmInt[] value;
    public FsmInt result;
  }
}
