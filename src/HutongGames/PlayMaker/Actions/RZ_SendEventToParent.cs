/*
 * Sends sendEvent to the PlayMakerFSM found parentLevel steps up from the owner target. With
 * recursive set, each FSM passed on the way receives it too.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	public class RZ_SendEventToParent : FsmStateAction
	{
		public FsmOwnerDefault gameObject;
		public FsmEvent sendEvent;
		public FsmInt parentLevel;
        public FsmBool recursive;
		private GameObject GO;
		private GameObject parentGO;
		

		public override void OnEnter()
		{
			GO = Fsm.GetOwnerDefaultTarget(gameObject);
			// Levels 0 and 1 both target the immediate parent only; above 1 the loop climbs one
			// parent per pass and stays put once it reaches the root.
			if(parentLevel.Value > 1)
			{
				for(int i = 0; i < parentLevel.Value; i++)
				{
					if(GO.transform.parent)
					{
						parentGO = GO.transform.parent.gameObject;
						GO = parentGO;
					}
                    if (recursive.Value && GO.GetComponent<PlayMakerFSM>())
                    {
                        GO.GetComponent<PlayMakerFSM>().SendEvent(sendEvent.Name);
                    }
                }
            }
			else
			{
				if(GO.transform.parent && GO.transform.parent.GetComponent<PlayMakerFSM>())
				{
					GO.transform.parent.GetComponent<PlayMakerFSM>().SendEvent(sendEvent.Name);
				}
				Finish();
				return;
			}

            // Without recursive, only the object reached at the end of the walk gets the event;
            // with recursive it was already sent inside the loop.
            if (!recursive.Value && GO.GetComponent<PlayMakerFSM>())
            {
                GO.GetComponent<PlayMakerFSM>().SendEvent(sendEvent.Name);
            }
            Finish();

        }
	}
}
