/*
 * On entry, stores an object's last child in a GameObject variable, writes the last index to an
 * int variable, then finishes.
 */
namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("FF2_Anton")]
	[Tooltip("Gets the last Child of a GameObject")]
	public class RZ_GetLastChild : FsmStateAction
	{
		[Tooltip("The GameObject to search.")]
		[RequiredField]
		public FsmOwnerDefault		gameObject;
		public FsmInt			lastChildIndex;
		[Tooltip("Store the child in a GameObject variable.")]
		[RequiredField]
		[UIHint(UIHint.Variable)]
		public FsmGameObject		store;

		public override void Reset()
		{
			gameObject 		= null;
			// Reset assigns the int 0 rather than null, so lastChildIndex exists when
			// DoGetLastChild writes to it.
			lastChildIndex 		= 0;
			store 			= null;
		}

		public override void OnEnter()
		{
			store.Value = DoGetLastChild(Fsm.GetOwnerDefaultTarget(gameObject));

			Finish();
		}

		UnityEngine.GameObject DoGetLastChild(UnityEngine.GameObject go)
		{
			// A missing object stores null and leaves lastChildIndex as it was.
			if (go == null)
			{
				return null;
			}

			// Example: with 3 children this stores 2, and 2 % 3 keeps it 2. With none it stores -1
			// and null.
			lastChildIndex.Value = go.transform.childCount - 1;

			return (go.transform.childCount == 0) ? null : go.transform.GetChild(lastChildIndex.Value % go.transform.childCount).gameObject;
		}
	}
}
