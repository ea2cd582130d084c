/*
 * Collects some children of the owner GameObject into StoreArray, chosen by a fixed table keyed on
 * its child count and on blinkCount. For two to five children the picks are the last blinkCount
 * children. For six to ten they come from the ends of the first (n + 1) / 2 children and of the
 * rest. Each case grows the array and fills it from its last slot backwards, and any pairing
 * outside the table leaves the array empty.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("FF3_DevBeta")]
    public class DK_GetBlinkObjectsArray : FsmStateAction
    {
        [RequiredField]
        [Tooltip("The Game Object")]
        public FsmOwnerDefault gameObject;
        public FsmInt blinkCount;

        [UIHint(UIHint.Variable)]
        public FsmArray StoreArray;

        /// <summary>
        /// Only gameObject is cleared; blinkCount and StoreArray keep what was set before.
        /// </summary>
        public override void Reset()
        {
            gameObject = null;
        }

        public override void OnEnter()
        {
            // Emptying the array first means each entry starts from zero length and earlier picks
            // are dropped.
            StoreArray.Reset();
            StoreArray.Resize(0);
            var firstGo = Fsm.GetOwnerDefaultTarget(gameObject);
            // Only direct children count. A count outside 2 to 10 matches no case and leaves the
            // array empty.
            var childCount = firstGo.transform.childCount;

            switch (childCount)
            {
                // With two children, only a blinkCount of 1 is handled, and it picks child 1.
                case 2:
                    switch (blinkCount.Value)
                    {
                        case 1:
                            StoreArray.Resize(StoreArray.Length + 1);
                            StoreArray.Set(StoreArray.Length - 1, firstGo.transform.GetChild(1).gameObject);
                            break;

                    }
                    break;

                // For three children, a blinkCount of 2 gives the array [child 1, child 2]: child
                // 2 is written to the last slot first, then child 1 to the slot before it.
                case 3:
                    switch (blinkCount.Value)
                    {
                        case 1:
                            StoreArray.Resize(StoreArray.Length + 1);
                            StoreArray.Set(StoreArray.Length - 1, firstGo.transform.GetChild(2).gameObject);
                            break;

                        case 2:
                            StoreArray.Resize(StoreArray.Length + 2);
                            StoreArray.Set(StoreArray.Length - 1, firstGo.transform.GetChild(2).gameObject);
                            StoreArray.Set(StoreArray.Length - 2, firstGo.transform.GetChild(1).gameObject);

                            break;
                    }
                    break;

                // For four children, a blinkCount of 1 to 3 picks the last one to three children.
                // Any larger blinkCount matches no inner case.
                case 4:
                    switch (blinkCount.Value)
                    {
                        case 1:
                            StoreArray.Resize(StoreArray.Length + 1);
                            StoreArray.Set(StoreArray.Length - 1, firstGo.transform.GetChild(3).gameObject);
                            break;

                        case 2:
                            StoreArray.Resize(StoreArray.Length + 2);

                            StoreArray.Set(StoreArray.Length - 1, firstGo.transform.GetChild(3).gameObject);
                            StoreArray.Set(StoreArray.Length - 2, firstGo.transform.GetChild(2).gameObject);
                            break;

                        // Three picks fill indices 0 to 2 with children 1, 2 and 3, as Length - 3
                        // is written last.
                        case 3:
                            StoreArray.Resize(StoreArray.Length + 3);

                            StoreArray.Set(StoreArray.Length - 1, firstGo.transform.GetChild(3).gameObject);
                            StoreArray.Set(StoreArray.Length - 2, firstGo.transform.GetChild(2).gameObject);
                            StoreArray.Set(StoreArray.Length - 3, firstGo.transform.GetChild(1).gameObject);
                            break;

                    }
                    break;

                // For five children, a blinkCount of 1 to 4 picks the last one to four. Child 0 is
                // not picked for any count from two to five.
                case 5:
                    switch (blinkCount.Value)
                    {
                        case 1:
                            StoreArray.Resize(StoreArray.Length + 1);
                            StoreArray.Set(StoreArray.Length - 1, firstGo.transform.GetChild(4).gameObject);
                            break;

                        case 2:
                            StoreArray.Resize(StoreArray.Length + 2);

                            StoreArray.Set(StoreArray.Length - 1, firstGo.transform.GetChild(4).gameObject);
                            StoreArray.Set(StoreArray.Length - 2, firstGo.transform.GetChild(3).gameObject);
                            break;

                        case 3:
                            StoreArray.Resize(StoreArray.Length + 3);

                            StoreArray.Set(StoreArray.Length - 1, firstGo.transform.GetChild(4).gameObject);
                            StoreArray.Set(StoreArray.Length - 2, firstGo.transform.GetChild(3).gameObject);
                            StoreArray.Set(StoreArray.Length - 3, firstGo.transform.GetChild(2).gameObject);
                            break;

                        // Written from the last slot back, this leaves children 1 to 4 in
                        // ascending order at indices 0 to 3.
                        case 4:
                            StoreArray.Resize(StoreArray.Length + 4);

                            StoreArray.Set(StoreArray.Length - 1, firstGo.transform.GetChild(4).gameObject);
                            StoreArray.Set(StoreArray.Length - 2, firstGo.transform.GetChild(3).gameObject);
                            StoreArray.Set(StoreArray.Length - 3, firstGo.transform.GetChild(2).gameObject);
                            StoreArray.Set(StoreArray.Length - 4, firstGo.transform.GetChild(1).gameObject);
                            break;
                    }
                    break;

                // From six children on, the picks follow one order: the last of the first half,
                // the one before it, the last of the rest, the one before that, then the third
                // from the end of the first half. For six the halves are children 0 to 2 and 3 to
                // 5, so the order is 2, 1, 5, 4, 0, and child 3 is never picked.
                case 6:
                    switch (blinkCount.Value)
                    {
                        case 1:
                            StoreArray.Resize(StoreArray.Length + 1);
                            StoreArray.Set(StoreArray.Length - 1, firstGo.transform.GetChild(2).gameObject);
                            break;

                        // Child 1 goes to the last slot and child 2 before it, so the array reads
                        // [child 2, child 1]. From here on the array lists children in descending
                        // order.
                        case 2:
                            StoreArray.Resize(StoreArray.Length + 2);

                            StoreArray.Set(StoreArray.Length - 1, firstGo.transform.GetChild(1).gameObject);
                            StoreArray.Set(StoreArray.Length - 2, firstGo.transform.GetChild(2).gameObject);
                            break;

                        // Adds child 5, the last of the second half, giving [5, 2, 1].
                        case 3:
                            StoreArray.Resize(StoreArray.Length + 3);

                            StoreArray.Set(StoreArray.Length - 1, firstGo.transform.GetChild(1).gameObject);
                            StoreArray.Set(StoreArray.Length - 2, firstGo.transform.GetChild(2).gameObject);
                            StoreArray.Set(StoreArray.Length - 3, firstGo.transform.GetChild(5).gameObject);
                            break;

                        // Adds child 4 next to child 5, giving [5, 4, 2, 1].
                        case 4:
                            StoreArray.Resize(StoreArray.Length + 4);

                            StoreArray.Set(StoreArray.Length - 1, firstGo.transform.GetChild(1).gameObject);
                            StoreArray.Set(StoreArray.Length - 2, firstGo.transform.GetChild(2).gameObject);
                            StoreArray.Set(StoreArray.Length - 3, firstGo.transform.GetChild(4).gameObject);
                            StoreArray.Set(StoreArray.Length - 4, firstGo.transform.GetChild(5).gameObject);
                            break;

                        // This is the only case in the table that picks child 0, giving [5, 4, 2,
                        // 1, 0].
                        case 5:
                            StoreArray.Resize(StoreArray.Length + 5);

                            StoreArray.Set(StoreArray.Length - 1, firstGo.transform.GetChild(0).gameObject);
                            StoreArray.Set(StoreArray.Length - 2, firstGo.transform.GetChild(1).gameObject);
                            StoreArray.Set(StoreArray.Length - 3, firstGo.transform.GetChild(2).gameObject);
                            StoreArray.Set(StoreArray.Length - 4, firstGo.transform.GetChild(4).gameObject);
                            StoreArray.Set(StoreArray.Length - 5, firstGo.transform.GetChild(5).gameObject);
                            break;

                    }
                    break;

                // For seven the halves are children 0 to 3 and 4 to 6, so the order is 3, 2, 6, 5,
                // 1, and children 0 and 4 are never picked.
                case 7:
                    switch (blinkCount.Value)
                    {
                        case 1:
                            StoreArray.Resize(StoreArray.Length + 1);
                            StoreArray.Set(StoreArray.Length - 1, firstGo.transform.GetChild(3).gameObject);
                            break;

                        // Gives [child 3, child 2], the last two of the first half in descending
                        // order.
                        case 2:
                            StoreArray.Resize(StoreArray.Length + 2);

                            StoreArray.Set(StoreArray.Length - 1, firstGo.transform.GetChild(2).gameObject);
                            StoreArray.Set(StoreArray.Length - 2, firstGo.transform.GetChild(3).gameObject);
                            break;

                        // Adds child 6, the last of the rest, giving [6, 3, 2].
                        case 3:
                            StoreArray.Resize(StoreArray.Length + 3);

                            StoreArray.Set(StoreArray.Length - 1, firstGo.transform.GetChild(2).gameObject);
                            StoreArray.Set(StoreArray.Length - 2, firstGo.transform.GetChild(3).gameObject);
                            StoreArray.Set(StoreArray.Length - 3, firstGo.transform.GetChild(6).gameObject);
                            break;

                        case 4:
                            StoreArray.Resize(StoreArray.Length + 4);

                            StoreArray.Set(StoreArray.Length - 1, firstGo.transform.GetChild(2).gameObject);
                            StoreArray.Set(StoreArray.Length - 2, firstGo.transform.GetChild(3).gameObject);
                            StoreArray.Set(StoreArray.Length - 3, firstGo.transform.GetChild(5).gameObject);
                            StoreArray.Set(StoreArray.Length - 4, firstGo.transform.GetChild(6).gameObject);
                            break;

                        // Five picks give [6, 5, 3, 2, 1]; child 4, the first of the second half,
                        // is still left out.
                        case 5:
                            StoreArray.Resize(StoreArray.Length + 5);

                            StoreArray.Set(StoreArray.Length - 1, firstGo.transform.GetChild(1).gameObject);
                            StoreArray.Set(StoreArray.Length - 2, firstGo.transform.GetChild(2).gameObject);
                            StoreArray.Set(StoreArray.Length - 3, firstGo.transform.GetChild(3).gameObject);
                            StoreArray.Set(StoreArray.Length - 4, firstGo.transform.GetChild(5).gameObject);
                            StoreArray.Set(StoreArray.Length - 5, firstGo.transform.GetChild(6).gameObject);
                            break;
                    }
                    break;

                // For eight the halves are children 0 to 3 and 4 to 7, so the order is 3, 2, 7, 6,
                // 1, and children 0, 4 and 5 are never picked.
                case 8:
                    switch (blinkCount.Value)
                    {
                        case 1:
                            StoreArray.Resize(StoreArray.Length + 1);
                            StoreArray.Set(StoreArray.Length - 1, firstGo.transform.GetChild(3).gameObject);
                            break;

                        case 2:
                            StoreArray.Resize(StoreArray.Length + 2);

                            StoreArray.Set(StoreArray.Length - 1, firstGo.transform.GetChild(2).gameObject);
                            StoreArray.Set(StoreArray.Length - 2, firstGo.transform.GetChild(3).gameObject);
                            break;

                        case 3:
                            StoreArray.Resize(StoreArray.Length + 3);

                            StoreArray.Set(StoreArray.Length - 1, firstGo.transform.GetChild(2).gameObject);
                            StoreArray.Set(StoreArray.Length - 2, firstGo.transform.GetChild(3).gameObject);
                            StoreArray.Set(StoreArray.Length - 3, firstGo.transform.GetChild(7).gameObject);
                            break;

                        // Four picks give [7, 6, 3, 2].
                        case 4:
                            StoreArray.Resize(StoreArray.Length + 4);

                            StoreArray.Set(StoreArray.Length - 1, firstGo.transform.GetChild(2).gameObject);
                            StoreArray.Set(StoreArray.Length - 2, firstGo.transform.GetChild(3).gameObject);
                            StoreArray.Set(StoreArray.Length - 3, firstGo.transform.GetChild(6).gameObject);
                            StoreArray.Set(StoreArray.Length - 4, firstGo.transform.GetChild(7).gameObject);
                            break;

                        // Five picks give [7, 6, 3, 2, 1].
                        case 5:
                            StoreArray.Resize(StoreArray.Length + 5);

                            StoreArray.Set(StoreArray.Length - 1, firstGo.transform.GetChild(1).gameObject);
                            StoreArray.Set(StoreArray.Length - 2, firstGo.transform.GetChild(2).gameObject);
                            StoreArray.Set(StoreArray.Length - 3, firstGo.transform.GetChild(3).gameObject);
                            StoreArray.Set(StoreArray.Length - 4, firstGo.transform.GetChild(6).gameObject);
                            StoreArray.Set(StoreArray.Length - 5, firstGo.transform.GetChild(7).gameObject);
                            break;
                    }
                    break;

                // For nine the first half grows to children 0 to 4 and the rest is 5 to 8, so the
                // order is 4, 3, 8, 7, 2, and children 0, 1, 5 and 6 are never picked.
                case 9:
                    switch (blinkCount.Value)
                    {
                        case 1:
                            StoreArray.Resize(StoreArray.Length + 1);
                            StoreArray.Set(StoreArray.Length - 1, firstGo.transform.GetChild(4).gameObject);
                            break;

                        case 2:
                            StoreArray.Resize(StoreArray.Length + 2);

                            StoreArray.Set(StoreArray.Length - 1, firstGo.transform.GetChild(3).gameObject);
                            StoreArray.Set(StoreArray.Length - 2, firstGo.transform.GetChild(4).gameObject);
                            break;

                        // Three picks give [8, 4, 3].
                        case 3:
                            StoreArray.Resize(StoreArray.Length + 3);

                            StoreArray.Set(StoreArray.Length - 1, firstGo.transform.GetChild(3).gameObject);
                            StoreArray.Set(StoreArray.Length - 2, firstGo.transform.GetChild(4).gameObject);
                            StoreArray.Set(StoreArray.Length - 3, firstGo.transform.GetChild(8).gameObject);
                            break;

                        // Four picks give [8, 7, 4, 3].
                        case 4:
                            StoreArray.Resize(StoreArray.Length + 4);

                            StoreArray.Set(StoreArray.Length - 1, firstGo.transform.GetChild(3).gameObject);
                            StoreArray.Set(StoreArray.Length - 2, firstGo.transform.GetChild(4).gameObject);
                            StoreArray.Set(StoreArray.Length - 3, firstGo.transform.GetChild(7).gameObject);
                            StoreArray.Set(StoreArray.Length - 4, firstGo.transform.GetChild(8).gameObject);
                            break;

                        // Five picks give [8, 7, 4, 3, 2].
                        case 5:
                            StoreArray.Resize(StoreArray.Length + 5);

                            StoreArray.Set(StoreArray.Length - 1, firstGo.transform.GetChild(2).gameObject);
                            StoreArray.Set(StoreArray.Length - 2, firstGo.transform.GetChild(3).gameObject);
                            StoreArray.Set(StoreArray.Length - 3, firstGo.transform.GetChild(4).gameObject);
                            StoreArray.Set(StoreArray.Length - 4, firstGo.transform.GetChild(7).gameObject);
                            StoreArray.Set(StoreArray.Length - 5, firstGo.transform.GetChild(8).gameObject);
                            break;
                    }
                    break;

                // For ten the halves are children 0 to 4 and 5 to 9, so the order is 4, 3, 9, 8,
                // 2, and children 0, 1, 5, 6 and 7 are never picked.
                case 10:
                    switch (blinkCount.Value)
                    {
                        case 1:
                            StoreArray.Resize(StoreArray.Length + 1);
                            StoreArray.Set(StoreArray.Length - 1, firstGo.transform.GetChild(4).gameObject);
                            break;

                        case 2:
                            StoreArray.Resize(StoreArray.Length + 2);

                            StoreArray.Set(StoreArray.Length - 1, firstGo.transform.GetChild(3).gameObject);
                            StoreArray.Set(StoreArray.Length - 2, firstGo.transform.GetChild(4).gameObject);
                            break;

                        // Three picks give [9, 4, 3].
                        case 3:
                            StoreArray.Resize(StoreArray.Length + 3);

                            StoreArray.Set(StoreArray.Length - 1, firstGo.transform.GetChild(3).gameObject);
                            StoreArray.Set(StoreArray.Length - 2, firstGo.transform.GetChild(4).gameObject);
                            StoreArray.Set(StoreArray.Length - 3, firstGo.transform.GetChild(9).gameObject);
                            break;

                        // Four picks give [9, 8, 4, 3].
                        case 4:
                            StoreArray.Resize(StoreArray.Length + 4);

                            StoreArray.Set(StoreArray.Length - 1, firstGo.transform.GetChild(3).gameObject);
                            StoreArray.Set(StoreArray.Length - 2, firstGo.transform.GetChild(4).gameObject);
                            StoreArray.Set(StoreArray.Length - 3, firstGo.transform.GetChild(8).gameObject);
                            StoreArray.Set(StoreArray.Length - 4, firstGo.transform.GetChild(9).gameObject);
                            break;

                        // Five picks give [9, 8, 4, 3, 2]. A blinkCount above 5 matches no case
                        // for any count from six to ten.
                        case 5:
                            StoreArray.Resize(StoreArray.Length + 5);

                            StoreArray.Set(StoreArray.Length - 1, firstGo.transform.GetChild(2).gameObject);
                            StoreArray.Set(StoreArray.Length - 2, firstGo.transform.GetChild(3).gameObject);
                            StoreArray.Set(StoreArray.Length - 3, firstGo.transform.GetChild(4).gameObject);
                            StoreArray.Set(StoreArray.Length - 4, firstGo.transform.GetChild(8).gameObject);
                            StoreArray.Set(StoreArray.Length - 5, firstGo.transform.GetChild(9).gameObject);
                            break;
                    }
                    break;
            }

            // Finishes whether or not anything was picked, so the next state can receive an empty
            // array.
            Finish();
        }
    }
}
