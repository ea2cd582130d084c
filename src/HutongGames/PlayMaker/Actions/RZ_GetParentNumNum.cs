/*
 * Walks up parentLevel steps from an object and stores that ancestor, writing each step into
 * storeResult along the way, then finishes. A parentLevel of 1 gives the direct parent.
 */
namespace HutongGames.PlayMaker.Actions
{
	
	[ActionCategory("FF2_Anton")]
	public class RZ_GetParentNumNum : FsmStateAction
	{
		[Tooltip("The GameObject to search.")]
		[RequiredField]
		public FsmOwnerDefault	gameObject;
		[Tooltip("The index of the parent to find.")]
		[RequiredField]
		public FsmInt		parentLevel;
		[Tooltip("Store the parent in a GameObject variable.")]
		[RequiredField]
		[UIHint(UIHint.Variable)]
		public FsmGameObject	storeResult;

		public override void OnEnter()
		{
			// Any exception, such as one from stepping past the root, is swallowed, and
			// storeResult keeps the last value written.
			try
			{
				storeResult.Value = DoGetParentNum(Fsm.GetOwnerDefaultTarget(gameObject));
			}
			catch { }
			
			Finish();
		}

		UnityEngine.GameObject DoGetParentNum(UnityEngine.GameObject go)
		{
			if(go != null)
			{

				storeResult.Value = (go.transform.parent == null)? null : go.transform.parent.gameObject;

			}
			else
			{
				storeResult.Value = null;
			}
			
			// Example: level 3 runs two more steps after the direct parent and reaches the
			// great-grandparent. A level of 0 or below stops at the direct parent.
			for(int i = 0; i < parentLevel.Value - 1; i++)
			{
				storeResult.Value = (storeResult.Value.transform.parent == null)? null : storeResult.Value.transform.parent.gameObject;
			}
			
			return storeResult.Value;
		}
	}
}
