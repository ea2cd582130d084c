/*
 * Copies a game object's name into a string variable, once or every frame when everyFrame is set.
 */
namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("FF2_Boris")]
	[Tooltip("Gets the name of a Game Object and stores it in a String Variable.")]
	public class RZ_GetName : FsmStateAction
	{
		[RequiredField]
		public FsmOwnerDefault	gameObject;
		[RequiredField]
		[UIHint(UIHint.Variable)]
		public FsmString	storeName;
		public bool 		everyFrame;

		public override void Reset()
		{
			gameObject 	= new FsmOwnerDefault();
			storeName 	= null;
			everyFrame 	= false;
		}

		public override void OnEnter()
		{
			DoGetGameObjectName();

			// With everyFrame false, the action finishes right after this first read.
			if (!everyFrame)
			{
				Finish();
			}
		}

		public override void OnUpdate()
		{
			DoGetGameObjectName();
		}
		
		void DoGetGameObjectName()
		{
			var go = Fsm.GetOwnerDefaultTarget(gameObject);
			// A missing object stores an empty string rather than keeping the previous name.
			storeName.Value = (go != null) ? go.name : string.Empty;
		}
	}
}
