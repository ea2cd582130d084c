/*
 * Holds a state open for a random time between fromTime and toTime, then finishes and sends
 * finishEvent. OnEnter checks the range and rolls randTime. OnUpdate advances timer from real time
 * since startTime, or by summing frame deltas, and finishes once timer reaches randTime.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions {
    [ActionCategory("FF2_DevB")]
    [Tooltip("Delays a State from finishing by the random time, beetwen two numbers. NOTE: Other actions continue, but FINISHED can't happen before Time.")]
    public class RZ_RandomWait : FsmStateAction {
        
        [RequiredField]
        public FsmFloat fromTime;
        
        [RequiredField]
        public FsmFloat toTime;

        public FsmEvent finishEvent;
        public bool realTime;

        float startTime;
        float timer;
        float randTime;

        public override void Reset() {
            fromTime = 0f;
            toTime = 1f;
            finishEvent = null;
            realTime = false;
        }

        public override void OnEnter() {
            // A negative start, or a start above the end, skips the wait: finishEvent fires at
            // once and the action finishes.
            if (fromTime.Value < 0f || fromTime.Value > toTime.Value) {
                Fsm.Event(finishEvent);
                base.Finish();
                return;
            }

            startTime = FsmTime.RealtimeSinceStartup;

            // With fromTime and toTime both 0 the roll is 0, which the next check turns into an
            // immediate finish.
            randTime = UnityEngine.Random.Range(fromTime.Value, toTime.Value);
            if(randTime == 0) {
                Fsm.Event(finishEvent);
                Finish();
                return;
            }

            timer = 0f;
        }

        public override void OnUpdate() {
            if (realTime)
                timer = FsmTime.RealtimeSinceStartup - startTime;
            else
                timer = timer + UnityEngine.Time.deltaTime;

            if (timer >= randTime) {
                Finish();
                if (finishEvent != null)
                    Fsm.Event(finishEvent);
            }
        }
    }
}
