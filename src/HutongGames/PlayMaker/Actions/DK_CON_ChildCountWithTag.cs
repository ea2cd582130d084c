/*
 * Counts the direct children of the owner GameObject that match a tag or a name and writes the
 * count to storeResult. When ArrayResult has values, it also lists the matching children there in
 * child order. OnEnter empties the array, runs the count once and finishes the action, so each
 * entry into the state gets a fresh result.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.GameObject)]
    [Tooltip("Gets the number of children that a GameObject has.")]
    public class DK_CON_ChildCountWithTag : FsmStateAction
    {
        [RequiredField]
        [Tooltip("The GameObject to test.")]
        public FsmOwnerDefault gameObject;
        public FsmString tag;
        public FsmString ChildName;
        [UIHint(UIHint.Variable)]
        [RequiredField]
        [Tooltip("Store the number of children in an int variable.")]
        public FsmInt storeResult;
        [UIHint(UIHint.Variable)]
        [Tooltip("Store the number of children in an int variable.")]
        public FsmArray ArrayResult;

        public override void Reset()
        {
            gameObject = null;
            storeResult = null;
            ArrayResult = null;
            tag = null;
            ChildName = null;
        }

        public override void OnEnter()
        {
            // The array is touched only when its Values are not null. Emptying it first keeps
            // matches from an earlier entry out of this result.
            if (ArrayResult.Values != null)
            {
                ArrayResult.Reset();
                ArrayResult.Resize(0);
            }

            DoGetChildCount();
            Finish();
        }

        /// <summary>
        /// Chooses a mode for each child from which strings are non-empty. With both set, only the
        /// tag is compared and the name is only logged. With one set, that one is compared, and
        /// with neither, nothing matches and the count is 0. Example: children tagged A, B, A with
        /// tag A give a count of 2 and an array holding the first and third child.
        /// </summary>
        void DoGetChildCount()
        {
            var go = Fsm.GetOwnerDefaultTarget(gameObject);
            // Without a target the method returns before storeResult is written, so storeResult
            // keeps its previous value.
            if (go == null) return;
            int cnt = 0;
            int childCount = go.transform.childCount;
            for (int c = 0; c < childCount; c++)
            {
                if (tag.Value != string.Empty && ChildName.Value != string.Empty)
                {
                    if (go.transform.GetChild(c) == null)
                    {
                        continue;
                    }

                    if (go.transform.GetChild(c).tag == tag.Value)
                    {
                        cnt++;
                        if (ArrayResult.Values != null)
                        {
                            // Grows the array by one and fills the new last slot, so entries keep
                            // the children's order.
                            ArrayResult.Resize(ArrayResult.Length + 1);
                            ArrayResult.Set(ArrayResult.Length - 1, go.transform.GetChild(c).gameObject);
                        }
                    }
                    Debug.Log(tag.Value + " " + ChildName.Value);

                }
                else if (tag.Value != string.Empty)
                {
                    if (go.transform.GetChild(c) == null)
                    {
                        continue;
                    }
                    if (go.transform.GetChild(c).tag == tag.Value)
                    {
                        cnt++;
                        if (ArrayResult.Values != null)
                        {
                            ArrayResult.Resize(ArrayResult.Length + 1);
                            ArrayResult.Set(ArrayResult.Length - 1, go.transform.GetChild(c).gameObject);
                        }
                    }
                }

                else if (ChildName.Value != string.Empty)
                {
                    if (go.transform.GetChild(c) == null)
                    {
                        continue;
                    }
                    if (go.transform.GetChild(c).name == ChildName.Value)
                    {
                        cnt++;
                        if (ArrayResult.Values != null)
                        {
                            ArrayResult.Resize(ArrayResult.Length + 1);
                            ArrayResult.Set(ArrayResult.Length - 1, go.transform.GetChild(c).gameObject);
                        }
                    }
                }
            }

            storeResult.Value = cnt;
        }
    }
}
