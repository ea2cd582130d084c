/*
 * Fills vectorArray with the first part of a saved list of the group's items. It then reports
 * whether the group has more than, fewer than, or exactly windowsCount children. The copy length
 * is windowsCount when there are more, the child count otherwise, and the whole snapshot when the
 * group is empty. trueCount is set true only for an exact match, and the matching event fires when
 * one is bound.
 */
namespace HutongGames.PlayMaker.Actions
{
    using UnityEngine;

    public class AN_SPA_FoodToTarelka : FsmStateAction
    {
        public FsmOwnerDefault FoodGroup;
        [ArrayEditor(VariableType.GameObject, "", 0, 0, 65536)]
        public FsmArray originalArray;
        public FsmEvent lessChild;
        public FsmEvent moreChild;
        public FsmEvent equelChild;
        public FsmBool resize;
        public FsmBool trueCount;
        [ArrayEditor(VariableType.GameObject, "", 0, 0, 65536)]
        public FsmArray vectorArray;
        public FsmInt windowsCount;

        public override void OnEnter()
        {
            GameObject group = base.Fsm.GetOwnerDefaultTarget(this.FoodGroup);
            if (this.resize.Value)
            {
                // The snapshot is taken in child order and resize is cleared, so later entries
                // keep copying from it even after children leave the group.
                this.originalArray.Resize(group.transform.childCount);
                for (int i = 0; i < group.transform.childCount; i++)
                {
                    this.originalArray.Values[i] = group.transform.GetChild(i).gameObject;
                }
                this.resize.Value = false;
            }
            if (group.transform.childCount == 0)
            {
                // An empty group gets the whole snapshot back, with no event and trueCount left
                // unchanged.
                this.vectorArray.Resize(this.originalArray.Length);
                for (int j = 0; j < this.originalArray.Length; j++)
                {
                    this.vectorArray.Values[j] = this.originalArray.Values[j];
                }
            }
            else
            {
                // Copies come from the start of the snapshot, which must hold at least as many
                // entries as are copied.
                if (group.transform.childCount > this.windowsCount.Value)
                {
                    this.vectorArray.Resize(this.windowsCount.Value);
                    for (int k = 0; k < this.windowsCount.Value; k++)
                    {
                        this.vectorArray.Values[k] = this.originalArray.Values[k];
                    }
                    this.trueCount.Value = false;
                    // Without a bound event the action simply finishes.
                    if (this.moreChild != null)
                    {
                        base.Fsm.Event(this.moreChild);
                    }
                    else
                    {
                        base.Finish();
                    }
                }
                else
                {
                    if (group.transform.childCount < this.windowsCount.Value)
                    {
                        this.vectorArray.Resize(group.transform.childCount);
                        for (int m = 0; m < group.transform.childCount; m++)
                        {
                            this.vectorArray.Values[m] = this.originalArray.Values[m];
                        }
                        this.trueCount.Value = false;
                        if (this.lessChild != null)
                        {
                            base.Fsm.Event(this.lessChild);
                        }
                        else
                        {
                            base.Finish();
                        }
                    }
                    else
                    {
                        this.vectorArray.Resize(group.transform.childCount);
                        for (int n = 0; n < group.transform.childCount; n++)
                        {
                            this.vectorArray.Values[n] = this.originalArray.Values[n];
                        }
                        this.trueCount.Value = true;
                        if (this.equelChild != null)
                        {
                            base.Fsm.Event(this.equelChild);
                        }
                        else
                        {
                            base.Finish();
                        }
                    }
                }
            }
            base.Finish();
        }
    }
}
