/*
 * Waits a number of updates, then finishes and sends finishEvent if it is set. When frames is 0 or
 * less, the event is sent and the action finishes on entry.
 */
namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("FF2_Garrovex")]
    public class RZ_WaitFrames : FsmStateAction
    {
        [RequiredField]
        public FsmInt frames;
        public FsmEvent finishEvent;

        private int counter;

        public override void Reset()
        {
            frames = 1;
            finishEvent = null;
        }

        // Code that runs on entering the state.
        public override void OnEnter()
        {
            counter = 1;

			// This branch sends finishEvent without the null check that OnUpdate uses.
			if (frames.Value <= 0)
			{
				Fsm.Event(finishEvent);
				Finish();
				return; 
			}
        }

        // Code that runs every frame.
        public override void OnUpdate()
        {
            // The counter starts at 1, so with frames = 3 it reaches 4 and finishes on the third
            // OnUpdate.
            counter++;
            if (counter > frames.Value)
            {
                Finish();

                if (finishEvent != null)
                {
                    Fsm.Event(finishEvent);
                }
            }
        }
    }
}
