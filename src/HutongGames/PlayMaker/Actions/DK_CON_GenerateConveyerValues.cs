/*
 * Appends three random pairs to two arrays: the first number of each pair goes to ConvValuesArray
 * and the second to BoxBaluesArray. Stages 0 and 2 put the larger number in ConvValuesArray, and
 * stage 1 the smaller. From a maxValue of 6 up, all six numbers must differ and each pair must
 * differ by 2 to 5; below 6, only the first numbers must differ. A run that gets stuck is trimmed
 * away and drawn again.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("FF3_DK")]
    [Tooltip("Gets the number of children that a GameObject has.")]
    public class DK_CON_GenerateConveyerValues : FsmStateAction
    {
        [UIHint(UIHint.Variable)]
        [RequiredField]
        [Tooltip("ConvValues")]
        public FsmArray ConvValuesArray;

        [UIHint(UIHint.Variable)]
        [RequiredField]
        [Tooltip("BoxValues")]
        public FsmArray BoxBaluesArray;

        public FsmInt maxValue;
        /// <summary>
        /// Numbers used so far in this run, read with Contains, with k as the next free slot. Its
        /// initial zeros never clash, as every draw is at least 1.
        /// </summary>
        int[] checkBuff = new int[6];
        int k;
        int redraws;
        bool stuck;

        public override void Reset()
        {
        }

        public override void OnEnter()
        {
            Calculate();
            Finish();
        }

        void Calculate()
        {
            int first = 0;
            int second = 0;
            int third = 0;
            // The arrays are appended to, not cleared. A restart trims both back to the length
            // ConvValuesArray had here.
            int start = ConvValuesArray.Length;
            k = 0;
            checkBuff = new int[6];
            stuck = false;
            
            MakeValues(first);
            first++;
            MakeValues(first);
            first++;
            MakeValues(first);
            // A stage with no legal pair left starts the three again.
            if (stuck)
            {
                ConvValuesArray.Resize(start);
                BoxBaluesArray.Resize(start);
                Calculate();
            }
        }

        private void MakeValues(int etap)
        {
            int val = 0;
            int box = 0;

            if (etap % 2 == 0)
            {
                // Random.Range on ints excludes the upper bound, so val runs from 1 to max - 1 and
                // box from val + 1 to max. Example with max 10: val 3 and box 7 differ by 4 and
                // pass.
                val = Random.Range(1, maxValue.Value);
                box = Random.Range(val + 1, maxValue.Value + 1);
            }
            else
            {
                box = Random.Range(1, maxValue.Value);
                val = Random.Range(box + 1, maxValue.Value + 1);
            }

            int dif = Mathf.Abs(box - val);

            if (maxValue.Value >= 6)
            {
                if ((checkBuff.Contains(box) || checkBuff.Contains(val) || dif > 5 || dif < 2) && redraws++ < 1000)
                {
                    // Redraws by recursion until the rules hold, 1000 times at most, as no valid
                    // pair may be left.
                    MakeValues(etap);
                }
                else
                {
                    // The check above adds one to redraws only when a rule fails, so redraws
                    // reaches 1001 only on the try that hit the limit. That pair is still stored,
                    // and stuck then makes Calculate start over.
                    stuck |= redraws > 1000;
                    redraws = 0;
                    checkBuff[k] = box;
                    checkBuff[k + 1] = val;

                    ConvValuesArray.Resize(ConvValuesArray.Length + 1);
                    ConvValuesArray.Set(ConvValuesArray.Length - 1, box);

                    BoxBaluesArray.Resize(BoxBaluesArray.Length + 1);
                    BoxBaluesArray.Set(BoxBaluesArray.Length - 1, val);
                    k += 2;
                }
            }
            else
            {
                // Below 6, only the box values must be distinct. With few values no distinct box
                // may be left, so the 1000th redraw is taken as it is.
                if (checkBuff.Contains(box) && redraws++ < 1000)
                {
                    MakeValues(etap);
                }
                else
                {
                    redraws = 0;
                    checkBuff[k] = box;

                    ConvValuesArray.Resize(ConvValuesArray.Length + 1);
                    ConvValuesArray.Set(ConvValuesArray.Length - 1, box);

                    BoxBaluesArray.Resize(BoxBaluesArray.Length + 1); 
                    BoxBaluesArray.Set(BoxBaluesArray.Length - 1, val);
                    k++;
                }
            }
        }
    }
}
