/*
 * Picks a random child of an object on entry and stores it, then finishes. With noRepeat set, it
 * redraws until it finds an index this instance has not picked before, and sends noChildren after
 * 100 tries. pickedIndexes keeps growing across entries.
 */
namespace HutongGames.PlayMaker.Actions
{
	public class RZ_GetRandomChild : FsmStateAction
	{
		public FsmOwnerDefault gameObject;
		public FsmBool noRepeat;
		public FsmGameObject storeResult;
		public FsmEvent noChildren;


		UnityEngine.GameObject tempGO;
		System.Collections.Generic.List<int> pickedIndexes = new System.Collections.Generic.List<int>();
		int index;
		/// <summary>
		/// counter lives in a field and is set back to 0 after each noRepeat loop, so every entry
		/// gets up to 100 draws.
		/// </summary>
		int counter;


		public override void OnEnter()
		{
			try
			{
				DoGetRandomChild();
			}
			catch { }
			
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

			if (noRepeat.Value == true)
			{
				do
				{
					counter++;
					index = UnityEngine.Random.Range(0, go.transform.childCount);
					tempGO = go.transform.GetChild(index).gameObject;
				} while(pickedIndexes.Contains(index) && counter < 100);

				// After 100 draws, the last child drawn is still stored even if it was picked
				// before.
				if (counter >= 100)
				{
					Fsm.Event(noChildren);
				}
				
				counter = 0;
				storeResult.Value = tempGO;
			} else
			{
				tempGO = go.transform.GetChild(UnityEngine.Random.Range(0, go.transform.childCount)).gameObject;
				storeResult.Value = tempGO;
			}


			// The branch without noRepeat does not update index, so this adds the index from an
			// earlier noRepeat draw, or 0.
			pickedIndexes.Add(index);

		}
	}
}
