/*
 * Compares the owner's child count with a target and colors piece markers one per entry. A name
 * containing KASTR or BLEND uses the marker branch at index 1 under zadnik, and a name containing
 * MISK uses index 2. The target is prevChildCount plus the number of markers held for food
 * foodNumber + 1. Below the target, the action colors the next marker and finishes. At or above
 * it, the action marks the case complete, may set full, and sends TooManyChilds. curColorPiece1
 * and curColorPiece2 keep the index of the next marker between entries.
 */
using System;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
  public class AN_COO_PiecesManagerCases : FsmStateAction
  {
    public override void OnEnter()
    {
      GameObject bowl = this.Fsm.GetOwnerDefaultTarget(this.owner);
      try
      {
        // KASTR and BLEND are checked before MISK, so a name containing both kinds takes this
        // branch.
        if (bowl.name.Contains("KASTR") || bowl.name.Contains("BLEND"))
        {
          this.childInFirstCase.Value = bowl.transform.childCount;
          // Example: prevChildCount 3 and 4 markers give a target of 7, and an owner with 5
          // children stays below it.
          if (bowl.transform.childCount < this.prevChildCount.Value + this.zadnik.Value.transform.GetChild(1).GetChild(this.foodNumber.Value + 1).GetChild(1).childCount)
          {
            if (this.sendEventToColor.Value)
            {
              // Sends AN/COO/SetColorValue to the PlayMakerFSM on the marker at curColorPiece1,
              // then advances the index so the next entry colors the following marker.
              this.zadnik.Value.transform.GetChild(1).GetChild(this.foodNumber.Value + 1).GetChild(1).GetChild(this.curColorPiece1.Value).GetComponent<PlayMakerFSM>().SendEvent("AN/COO/SetColorValue");
              this.curColorPiece1.Value = this.curColorPiece1.Value + 1;
            }
            this.Finish();
          }
          else
          {
            if (this.checkFull.Value)
            {
              Debug.Log(bowl.transform.childCount - (this.prevChildCount.Value + this.zadnik.Value.transform.GetChild(1).GetChild(this.foodNumber.Value + 1).GetChild(1).childCount));
              // full is set only on an exact match, so a count above the target leaves full
              // unchanged.
              if (bowl.transform.childCount == this.prevChildCount.Value + this.zadnik.Value.transform.GetChild(1).GetChild(this.foodNumber.Value + 1).GetChild(1).childCount)
                this.full.Value = true;
            }
            if (this.sendEventToColor.Value)
            {
              this.zadnik.Value.transform.GetChild(1).GetChild(this.foodNumber.Value + 1).GetChild(1).GetChild(this.curColorPiece1.Value).GetComponent<PlayMakerFSM>().SendEvent("AN/COO/SetColorValue");
              // The index goes back to 0 so a later round starts coloring from the first marker.
              this.curColorPiece1.Value = 0;
            }
            this.firstComplete.Value = true;
            this.Fsm.Event(this.TooManyChilds);
          }
        }
        else
        {
          // A name containing none of the three markers returns here with no event and without
          // calling Finish.
          if (!bowl.name.Contains("MISK"))
            return;
          this.childInSecondCase.Value = bowl.transform.childCount;
          if (bowl.transform.childCount < this.prevChildCount.Value + this.zadnik.Value.transform.GetChild(2).GetChild(this.foodNumber.Value + 1).GetChild(1).childCount)
          {
            if (this.sendEventToColor.Value)
            {
              this.zadnik.Value.transform.GetChild(2).GetChild(this.foodNumber.Value + 1).GetChild(1).GetChild(this.curColorPiece2.Value).GetComponent<PlayMakerFSM>().SendEvent("AN/COO/SetColorValue");
              this.curColorPiece2.Value = this.curColorPiece2.Value + 1;
            }
            this.Finish();
          }
          else
          {
            if (this.checkFull.Value)
            {
              Debug.Log(bowl.transform.childCount - (this.prevChildCount.Value + this.zadnik.Value.transform.GetChild(2).GetChild(this.foodNumber.Value + 1).GetChild(1).childCount));
              if (bowl.transform.childCount == this.prevChildCount.Value + this.zadnik.Value.transform.GetChild(2).GetChild(this.foodNumber.Value + 1).GetChild(1).childCount)
                this.full.Value = true;
            }
            if (this.sendEventToColor.Value)
            {
              this.zadnik.Value.transform.GetChild(2).GetChild(this.foodNumber.Value + 1).GetChild(1).GetChild(this.curColorPiece2.Value).GetComponent<PlayMakerFSM>().SendEvent("AN/COO/SetColorValue");
              this.curColorPiece2.Value = 0;
            }
            this.secondComplete.Value = true;
            this.Fsm.Event(this.TooManyChilds);
          }
        }
      }
      catch (Exception)
      {
        // Any exception in the try block sends enoughtChildren instead, such as GetChild past a
        // transform's child count or a marker without a PlayMakerFSM.
        this.Fsm.Event(this.enoughtChildren);
      }
    }

    public FsmOwnerDefault owner;
    public FsmGameObject zadnik;
    public FsmInt curColorPiece1;
    public FsmInt curColorPiece2;
    public FsmInt foodNumber;
    public FsmInt prevChildCount;
    public FsmEvent TooManyChilds;
    public FsmBool sendEventToColor;
    public FsmBool firstComplete;
    public FsmBool secondComplete;
    public FsmInt childInFirstCase;
    public FsmInt childInSecondCase;
    public FsmEvent enoughtChildren;
    public FsmBool checkFull;
    public FsmBool full;
    private int colorPiece1;
    private int colorPiece2;
  }
}
