/*
 * Appends CountInCycle zeros to NessesaryArray, then sets a number of randomly chosen slots to 1,
 * each slot at most once.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("FF3_DK")]
    [Tooltip("Gets the number of children that a GameObject has.")]
    public class DK_CON_GenerateNessesaryArray : FsmStateAction
    {
        [RequiredField]
        [Tooltip("The GameObject to test.")]
        public FsmInt nessesaryCount;
        public FsmInt CountInCycle;
        [UIHint(UIHint.Variable)]
        [RequiredField]
        [Tooltip("1/0 Values")]
        public FsmArray NessesaryArray;

        public override void Reset()
        {
            
        }

        public override void OnEnter()
        {
            var buffer = nessesaryCount.Value;
            // Below 5, the mark count is drawn from nessesaryCount + 1 up to 4, as the upper bound
            // is exclusive; for example, 2 gives 3 or 4. From 5 up, the value is used as given.
            if(nessesaryCount.Value < 5)
            {
                buffer = Random.Range(nessesaryCount.Value + 1, 5);
            }
            for (int i = 0; i < CountInCycle.Value; i++)
            {
                NessesaryArray.Resize(NessesaryArray.Length + 1);
                NessesaryArray.Set(NessesaryArray.Length - 1, 0);
            }
            
            for (int i = 0; i < buffer; i++)
            {
                MakePos();
            }

            Finish();
        }

        /// <summary>
        /// Picks from the whole array, including slots kept from earlier entries, since the array
        /// is never cleared.
        /// </summary>
        void MakePos()
        {
            int newInRow;

            // The upper bound is exclusive, so every slot can be marked.
            newInRow = Random.Range(0, NessesaryArray.Length);
            if((int)NessesaryArray.Get(newInRow) == 1)
            {
                // Retries until it hits an unmarked slot. It needs at least as many slots as marks
                // to finish.
                MakePos();
            }
            else
            {
                NessesaryArray.Set(newInRow, 1);
            }
        }
    }
}
