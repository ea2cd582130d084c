/*
 * Logs a Vector2 variable as its name, a colon and its value at the chosen level in the PlayMaker
 * log, or "None" when no variable is set, then finishes.
 */
namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Debug)]
	[Tooltip("Logs the value of a Vector3 Variable in the PlayMaker Log Window.")]
	public class RZ_DebugVector2 : FsmStateAction
	{	
		
		[Tooltip("Info, Warning, or Error.")]
		public LogLevel logLevel;
		[UIHint(UIHint.Variable)]
		[Tooltip("Prints the value of a Vector3 variable in the PlayMaker log window.")]
		public FsmVector2 vector2Variable;

		public override void Reset()
		{
			logLevel = LogLevel.Info;
			vector2Variable = null;
		}
		
		public override void OnEnter()
		{
			var logText = "None";
			
			if (!vector2Variable.IsNone)
			{
				logText = vector2Variable.Name + ": " + 
				          vector2Variable.Value;
			}
			
			ActionHelpers.DebugLog(Fsm, logLevel, logText, false);
			Finish();
		}
	}
}
