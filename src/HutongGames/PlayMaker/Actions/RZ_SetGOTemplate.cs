/*
 * Replaces the template of the PlayMakerFSM on the owner target with template, then finishes.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using UnityEngine.UI;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("FF2_DevA")]
    public class RZ_SetGOTemplate : FsmStateAction
    {
        public FsmOwnerDefault GameObject;

        public FsmTemplate template;

		public override void OnEnter()
		{
			GameObject go = Fsm.GetOwnerDefaultTarget(GameObject);
			// Any exception, such as one from a missing PlayMakerFSM, is logged and the action is
			// left unfinished.
			try
			{
                PlayMakerFSM pm = go.GetComponent<PlayMakerFSM>();
				pm.SetFsmTemplate(template);
				Finish();
			}
			catch
			{
				Debug.LogError("Нету преймейкера или что то другое");
			}
		}
    }
}
