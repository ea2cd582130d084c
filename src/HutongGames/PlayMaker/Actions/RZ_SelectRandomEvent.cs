/*
 * Sends one of events, chosen at random using the paired weights, on entering the state; with
 * everyFrame set it sends another one on every update.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("FF2_DevB")]
    public class RZ_SelectRandomEvent : FsmStateAction
    {
        [CompoundArray("Events", "Event", "Weight")]
        public FsmEvent[] events;

        [HasFloatSlider(0, 1)]
        public FsmFloat[] weights;
        public FsmBool everyFrame;

        public override void Reset()
        {
            events = new FsmEvent[2];
            weights = new FsmFloat[2] { 1, 1 };
        }

        public override void OnEnter()
        {
            DoSelectRandomEvent();

            if (!everyFrame.Value)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            DoSelectRandomEvent();
        }

        private void DoSelectRandomEvent()
        {
            if (events == null) { return; }
            if (events.Length == 0) {  return; }

            // A result of -1 means no index was picked, and no event is sent; e.g. weights 1 and 3
            // should pick the second event about three times in four.
            int index = ActionHelpers.GetRandomWeightedIndex(weights);

            if (index != -1)
            {
                Fsm.Event(events[index]);
            }
        }
    }
}
