/*
 * Polls whether the chosen mouse button is held through the InputMT wrapper, on entry and then
 * every frame, and writes the result to a bool variable. It never finishes by itself.
 */
namespace HutongGames.PlayMaker.Actions
{	
	[ActionCategory("InputMT")]
	[Tooltip("Gets the pressed state of the specified Mouse Button and stores it in a Bool Variable. See Unity Input Manager doc.")]
	public class RZ_GetMouseButton : FsmStateAction
	{	
		[RequiredField]
		[Tooltip("The mouse button to test.")]
		public MouseButton button;

		[RequiredField]
		[UIHint(UIHint.Variable)]
		[Tooltip("Store the pressed state in a Bool Variable.")]
		public FsmBool storeResult;
	    
	    	public override void Reset()
	    	{
			button = MouseButton.Left;
			storeResult = null;
	    	}
	    	
	    	public override void OnEnter()
	    	{
			// The button is also read on entry, so the variable is current before the first update
			// runs.
			storeResult.Value = UnityEngine.InputMT.GetMouseButton((int)button);
	    	}
	    
		public override void OnUpdate()
		{
			storeResult.Value = UnityEngine.InputMT.GetMouseButton((int)button);
		}
	}
}
