/*
 * Picks a random child of an object on entry, stores both the child and its index, then finishes.
 * A missing object, or one with no children, leaves both variables unchanged.
 */
namespace HutongGames.PlayMaker.Actions
{
	
	[ActionCategory("FF2_Anton")]
	[Tooltip("Gets a Random Child of a Game Object and his index")]
	public class RZ_GetRandomChildAndIndex : FsmStateAction
	{
		
		[RequiredField]
		public FsmOwnerDefault gameObject;
		[RequiredField]
		[UIHint(UIHint.Variable)]
		public FsmGameObject storeResult;
		[UIHint(UIHint.Variable)]
		public FsmInt storeResultIndex;

		public override void Reset()
		{
			gameObject 		= null;
			storeResult 		= null;
		}

		public override void OnEnter()
		{
			DoGetRandomChild();
			
			Finish();
		}

		void DoGetRandomChild()
		{
			var go = Fsm.GetOwnerDefaultTarget(gameObject);

			if (go == null)
			{
				return;
			}

			if (go.transform.childCount == 0)
			{
				return;
			}

			// Integer Random.Range excludes its max, so with 4 children the index is 0 to 3.
			storeResultIndex.Value = UnityEngine.Random.Range(0, go.transform.childCount);

			storeResult.Value = go.transform.GetChild(storeResultIndex.Value).gameObject;
		}
	}
}
