// Stand-in for PlayMaker's FsmEventTarget (where an event is sent) and DelayedEvent (an event
// the FSM sends once its delay has passed).
using UnityEngine;

namespace HutongGames.PlayMaker
{
    /// <summary>The sending FSM itself (the default), or the FSMs on a GameObject: the one its
    /// gameObject names, or the owner when that says UseOwner (the default).</summary>
    public class FsmEventTarget
    {
        public enum EventTarget { Self, GameObject }

        public EventTarget target;

        public FsmOwnerDefault gameObject = new FsmOwnerDefault();
    }

    public class DelayedEvent
    {
        readonly Fsm fsm;
        readonly FsmEventTarget eventTarget;
        readonly FsmEvent fsmEvent;
        readonly double due;
        internal bool sent;

        internal DelayedEvent(Fsm fsm, FsmEventTarget eventTarget, FsmEvent fsmEvent, float delay)
        {
            this.fsm = fsm;
            this.eventTarget = eventTarget;
            this.fsmEvent = fsmEvent;
            due = Time.timeAsDouble + delay;
        }

        public static bool WasSent(DelayedEvent delayedEvent) => delayedEvent == null || delayedEvent.sent;

        /// <summary>Sends the event once its time has come (the owning FSM calls this each
        /// update).</summary>
        internal void Update()
        {
            if (sent || Time.timeAsDouble < due - 1e-6) return;
            sent = true;
            fsm.Event(eventTarget, fsmEvent);
        }
    }
}
