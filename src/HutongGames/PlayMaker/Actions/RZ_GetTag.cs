/*
 * Copies a game object's tag into a string variable, once or every frame when everyFrame is set. A
 * missing object leaves the variable as it was.
 */
namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("FF2_Kirill")]
	[Tooltip("Gets a Game Object's Tag and stores it in a String Variable.")]
	public class RZ_GetTag : FsmStateAction
	{
		[RequiredField]
		public FsmOwnerDefault	gameObject;
		[RequiredField]
		[UIHint(UIHint.Variable)]
		public FsmString	storeResult;
		public bool		everyFrame;

		public override void Reset()
		{
			gameObject 	= null;
			storeResult 	= null;
			everyFrame 	= false;
		}

		public override void OnEnter()
		{
			// Exceptions are swallowed only on entry; the per-frame call in OnUpdate has no such
			// guard.
			try
			{
				DoGetTag();
			}
			catch { }

			if (!everyFrame)
			{
				Finish();
			}
		}

		public override void OnUpdate()
		{
			DoGetTag();
		}
		
		void DoGetTag()
		{
			UnityEngine.GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
			if (go == null)
			{
				return;
			}
			
			storeResult.Value = go.tag;
		}
	}
}
