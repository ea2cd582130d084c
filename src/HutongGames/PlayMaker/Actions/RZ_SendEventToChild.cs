/*
 * Sends sendEvent to the PlayMakerFSM found by following child indices down from the owner target.
 * With recursive set, each FSM met along the path receives it too.
 */
using HutongGames.PlayMaker;
using SimpleJSON;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    public class RZ_SendEventToChild : FsmStateAction
    {
        public FsmOwnerDefault gameObject;
        public FsmEvent sendEvent;
		public FsmInt[] childLevel; 
        public FsmBool recursive;
        GameObject GO;
        GameObject childGO;
        PlayMakerFSM pm;

        public override void OnEnter()
        {
			GO = Fsm.GetOwnerDefaultTarget(gameObject);
			// With two or more indices, each step descends to that child. An out-of-range index
			// logs an error and stops the walk, and the event then goes to the deepest object
			// reached.
			if(childLevel.Length > 1)
			{
				for(int i = 0; i < childLevel.Length; i++)
				{
					if(GO.transform.childCount-1 >= childLevel[i].Value)
					{
						GO = GO.transform.GetChild(childLevel[i].Value).gameObject;
						if(recursive.Value)
						{
							pm = GO.GetComponent<PlayMakerFSM>();
							if(pm)pm.SendEvent(sendEvent.Name);
						}
					}
					else
					{
                        Debug.LogError("No child level, index " + i);
						break;
					}
				}
				pm = GO.GetComponent<PlayMakerFSM>();
				if(pm)pm.SendEvent(sendEvent.Name);
			}
			else{
				// With a single index, only that child of the owner is checked for an FSM, and
				// recursive has no effect.
				if(GO.transform.childCount > 0 && GO.transform.GetChild(childLevel[0].Value).GetComponent<PlayMakerFSM>())
					GO.transform.GetChild(childLevel[0].Value).GetComponent<PlayMakerFSM>().SendEvent(sendEvent.Name);
			}
            Finish();
        }
    }
}
