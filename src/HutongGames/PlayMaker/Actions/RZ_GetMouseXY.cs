/*
 * Reads the mouse position from the InputMT wrapper into X and Y float variables, as pixels, as
 * fractions of the screen size, or as main-camera world coordinates. It repeats each frame only
 * when everyFrame is set. A null variable skips that axis.
 */
namespace HutongGames.PlayMaker.Actions
{	
	[ActionCategory("FF2_Boris")]
	[Tooltip("Gets the X,Y Position of the mouse and stores it in a Float Variables.")]
	public class RZ_GetMouseXY : FsmStateAction
	{
		public FsmFloat  storeResultX;
		public FsmFloat  storeResultY;
		public bool 	 normalize;
		public FsmBool 	 everyFrame;
	    	public FsmBool   ScreenToWorldPoint;

	    	public override void Reset()
	    	{
			storeResultY = null;
			storeResultX = null;
			// normalize is a plain bool rather than an Fsm variable, and it defaults to true.
			// Reset does not touch everyFrame or ScreenToWorldPoint.
			normalize    = true;
	    	}

	    	public override void OnEnter()
	    	{	
			DoGetMouseX();
			DoGetMouseY();

			// Without everyFrame, the action finishes after the single read on entry, and OnUpdate
			// does not run.
			if (!everyFrame.Value)
		    	{
				Finish();
		    	}
	    	}

		public override void OnUpdate()
		{
			DoGetMouseY();
			DoGetMouseX();
		}
		
		private void DoGetMouseY()
		{
			if(storeResultY != null)
			{
				float value = UnityEngine.InputMT.mousePosition.y;

				if (normalize)
				{
					value /= UnityEngine.Screen.height;
			   	}

				// ScreenToWorldPoint takes the pixel position, so normalize does not apply to it.
				if(ScreenToWorldPoint.Value)
				{
					storeResultY.Value =   UnityEngine.Camera.main.ScreenToWorldPoint(new UnityEngine.Vector3(0, UnityEngine.InputMT.mousePosition.y, 0)).y;
				}
				else
				{
					storeResultY.Value = value;
				}
			}
		}

		private void DoGetMouseX()
		{
			if(storeResultX != null)
			{
				float value = UnityEngine.InputMT.mousePosition.x;
			
				if (normalize)
				{
					// Example: x 960 on a screen 1920 pixels wide gives 0.5.
					value /= UnityEngine.Screen.width;
			   	}

				if(ScreenToWorldPoint.Value)
				{
					// The other components are passed as 0 and only x of the converted point is
					// kept; as on the Y axis, normalize is ignored here.
					storeResultX.Value = UnityEngine.Camera.main.ScreenToWorldPoint(new UnityEngine.Vector3(UnityEngine.InputMT.mousePosition.x, 0, 0)).x;
				}
				else
				{
					storeResultX.Value = value;
				}
			}
    		}
    	}
}
