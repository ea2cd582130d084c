/*
 * Splits a string at the first occurrence of a separator and stores either the part before it or
 * the part after it. If the separator is absent, the input is copied unchanged.
 */
namespace HutongGames.PlayMaker.Actions
{
	
	[ActionCategory("FF2_Kirill")]
	public class RZ_GetSubstringBeforeAfterSeporator : FsmStateAction
	{
		public RZ_GetSubstringBeforeAfterSeporator()
		{
			inputStr 	= new FsmString() { UseVariable = true };
			outputStr 	= new FsmString() { UseVariable = true };
			seporator 	= new FsmString();
			before 		= new FsmBool();
		}

		public FsmString	inputStr;
		public FsmString	outputStr;
		public FsmString	seporator;
		public FsmBool		before;

		public override void OnEnter()
		{
			if(inputStr.Value.Contains(seporator.Value))
			{
				// Example: "a:b:c" with ":" gives "a" before and "b:c" after, because only the
				// first match counts.
				int seporatorIndex = inputStr.Value.IndexOf(seporator.Value, 0);

				if(before.Value == true)
				{
					// A separator at index 0 gives an empty string here.
					outputStr.Value = inputStr.Value.Substring(0, seporatorIndex);
				}
				else
				{
					// Skips the whole separator, e.g. "a--b" with "--" gives "b".
					outputStr.Value = inputStr.Value.Substring(seporatorIndex + seporator.Value.Length);
				}

			}
			else
			{
				outputStr.Value = inputStr.Value;
			}

			Finish();
		}
	}
}
