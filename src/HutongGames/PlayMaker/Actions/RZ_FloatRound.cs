/*
 * Rounds a float variable in place to degreeVariable decimal places, either once or every frame.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("FF2_Tomas")]
	[Tooltip("Sets a Float variable to its degree value.")]
	public class RZ_FloatRound : FsmStateAction
	{
		[RequiredField]
		[UIHint(UIHint.Variable)]
        [Tooltip("The Float variable.")]
		public FsmFloat floatVariable;

        [Tooltip("Знак после запятой, до которого нужно округлить.")]
        public FsmFloat degreeVariable;

		[Tooltip("Repeat every frame. Useful if the Float variable is changing.")]
		public bool everyFrame;

		public override void Reset()
		{
			floatVariable = null;
			everyFrame = false;
		}

		public override void OnEnter()
		{
			DoFloatRound();

			if (!everyFrame)
			{
				Finish();
			}
		}

		 public override void OnUpdate()
		{
			DoFloatRound();
		}

		void DoFloatRound()
		{
            int x = 1;
            // Mathf.Round sends .5 to the even neighbour, so 2.5 with 0 places gives 2.
            if (degreeVariable.Value == 0)
            floatVariable.Value = Mathf.Round(floatVariable.Value);
            else
                {
                // Scales by ten once per place, rounds, then divides back. With 2 places, 3.14159
                // becomes 314.159, rounds to 314 and ends as 3.14. A count of 1.5 runs the loop
                // twice, and a negative count runs it zero times, giving a whole number.
                for (int i = 0; i < degreeVariable.Value; i++)
                    {
                     floatVariable.Value *= 10;
                     x *= 10;
                    }
                floatVariable.Value = Mathf.Round(floatVariable.Value) / (x);
                }            
        }
		}
	}
