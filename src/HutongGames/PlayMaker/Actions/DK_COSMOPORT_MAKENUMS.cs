/*
 * Turns one integer, MaxValue, into three min/max ranges, one per round, and writes them into six
 * bound FSM integers when the state is entered, then finishes in the same frame. MaxValue 3
 * through 10 each have a fixed row of ranges. Any other value matches no case, leaves all six
 * outputs as they were and still finishes. In every row the first round starts at 1 and the third
 * round covers the top three values, MaxValue − 2 to MaxValue.
 */
using System;
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.TransformSingle)]
	[Tooltip("Sets the Position of a Game Object. To leave any axis unchanged, set variable to 'None'.")]
	public class DK_COSMOPORT_MAKENUMS : FsmStateAction
	{
        /// <summary>
        /// Selects the row of ranges; only the values 3 to 10 write anything.
        /// </summary>
        public FsmInt MaxValue = new FsmInt() { UseVariable = true };
        
        /// <summary>
        /// The six outputs are only written, never read, so their earlier values are replaced only
        /// when a case matches.
        /// </summary>
        public FsmInt firstRoundMin = new FsmInt() { UseVariable = true };
        public FsmInt firstRoundMax = new FsmInt() { UseVariable = true };
        public FsmInt secondRoundMin = new FsmInt() { UseVariable = true };
        public FsmInt secondRoundMax = new FsmInt() { UseVariable = true };
        public FsmInt thirdRoundMin = new FsmInt() { UseVariable = true };
        public FsmInt thirdRoundMax = new FsmInt() { UseVariable = true };

        /// <summary>
        /// All the work happens on entry; with no OnUpdate, the action completes in the frame it
        /// starts.
        /// </summary>
        public override void OnEnter()
		{
            MakeNums();
		}

        public void MakeNums()
        {

            switch (MaxValue.Value)
            {
                case 3:
                    firstRoundMin.Value = 1;
                    firstRoundMax.Value = 3;

                    secondRoundMin.Value = 1;
                    secondRoundMax.Value = 3;

                    thirdRoundMin.Value = 1;
                    thirdRoundMax.Value = 3;

                    break;

                // For MaxValue 4 the rounds are 1–3, 1–4 and 2–4, so each round's range sits at or
                // above the previous one.
                case 4:

                    firstRoundMin.Value = 1;
                    firstRoundMax.Value = 3;

                    secondRoundMin.Value = 1;
                    secondRoundMax.Value = 4;

                    thirdRoundMin.Value = 2;
                    thirdRoundMax.Value = 4;

                    break;

                case 5:

                    firstRoundMin.Value = 1;
                    firstRoundMax.Value = 3;

                    secondRoundMin.Value = 2;
                    secondRoundMax.Value = 5;

                    thirdRoundMin.Value = 3;
                    thirdRoundMax.Value = 5;

                    break;

                // Worked row: MaxValue 6 gives 1–4, then 2–6, then 4–6, and the third range ends
                // at MaxValue as in every case.
                case 6:

                    firstRoundMin.Value = 1;
                    firstRoundMax.Value = 4;

                    secondRoundMin.Value = 2;
                    secondRoundMax.Value = 6;

                    thirdRoundMin.Value = 4;
                    thirdRoundMax.Value = 6;

                    break;

                case 7:

                    firstRoundMin.Value = 1;
                    firstRoundMax.Value = 4;

                    secondRoundMin.Value = 4;
                    secondRoundMax.Value = 7;

                    thirdRoundMin.Value = 5;
                    thirdRoundMax.Value = 7;

                    break;

                case 8:

                    firstRoundMin.Value = 1;
                    firstRoundMax.Value = 4;

                    secondRoundMin.Value = 4;
                    secondRoundMax.Value = 7;

                    thirdRoundMin.Value = 6;
                    thirdRoundMax.Value = 8;

                    break;

                case 9:

                    firstRoundMin.Value = 1;
                    firstRoundMax.Value = 4;

                    secondRoundMin.Value = 5;
                    secondRoundMax.Value = 7;

                    thirdRoundMin.Value = 7;
                    thirdRoundMax.Value = 9;

                    break;

                case 10:

                    firstRoundMin.Value = 1;
                    firstRoundMax.Value = 4;

                    secondRoundMin.Value = 5;
                    secondRoundMax.Value = 7;

                    thirdRoundMin.Value = 8;
                    thirdRoundMax.Value = 10;

                    break;
            }
            // Reached whether or not a case matched, so an unsupported MaxValue still ends the
            // action.
            Finish();
        }
	}
}
