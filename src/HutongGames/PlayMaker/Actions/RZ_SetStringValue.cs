/*
 * Copies stringValue into stringVariable on entering the state, or on every frame while everyFrame
 * is true. A null, None or empty source produces an empty string.
 */
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("FF2_Garrovex")]
	public class RZ_SetStringValue : FsmStateAction
	{
		[UIHint(UIHint.Variable)]
        [RequiredField]
		public FsmString stringVariable;
		
		public FsmString stringValue;
		
		public bool everyFrame;

		public override void Reset()
		{
			stringVariable = null;
			stringValue = null;  
			everyFrame = false;
		}
		
		public override void OnEnter()
		{
			DoSetStringValue();

			if (!everyFrame)
			{
				Finish();
			}
		}

		public override void OnUpdate()
		{
			DoSetStringValue();
		}

		void DoSetStringValue()
		{
			// A null target variable returns without writing anything.
			if (stringVariable == null)
			{
				return;
			}
			if (stringValue == null || stringValue.IsNone || string.IsNullOrEmpty(stringValue.Value))
			{
				stringVariable.Value = string.Empty;
			}
			else
			{
				stringVariable.Value = stringValue.Value;
			}
		}
	}
}
