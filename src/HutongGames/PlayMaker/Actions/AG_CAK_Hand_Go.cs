/*
 * Starts the owner's hand hint from the chosen sub-path, stores its estimated total play time in
 * an FSM float, then finishes.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Jordan_CAKE")]
	public class AG_CAK_Hand_Go : FsmStateAction
	{
		public FsmInt PathNum;
		public FsmFloat storeTime;

		public override void OnEnter()
		{
			var pc = Owner.GetComponent<AG_CAK_Hand_PathContainer>();
			pc.PathNum = PathNum.Value;
			storeTime.Value = pc.StartMove();
			Finish();
		}
	}
}
