/*
 * Sends sendEvent either at once or after a delay. With no delay, SendToParent, SendToChildNum or
 * SendToChildName can send a copy to the parent, to a child by index or to a child by name of
 * eventTarget's GameObject, but only when that one option is set alone. A warning is logged when
 * options are combined. The event then also goes to eventTarget itself and the action finishes.
 * With a delay only eventTarget gets the event, and OnUpdate finishes once it has been sent unless
 * everyFrame is set.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{

    [ActionCategory("FF2_Tomas")]
    [Tooltip("Sends an Event after an optional delay. NOTE: To send events between FSMs they must be marked as Global in the Events Browser.")]
    public class RZ_CustomSendEvent : FsmStateAction
    {
        [Tooltip("Where to send the event.")]
        public FsmEventTarget eventTarget;

        [Tooltip("Check to send event to parent of this GO. NOTE: If this parameter is checked then parameter 'eventTarget' is off")] 
        public FsmBool SendToParent;

        [Tooltip("Check to send event to num of child of this GO. NOTE: If this parameter is checked then parameter 'eventTarget' is off")]
        public FsmInt SendToChildNum = -1;

        [Tooltip("Check to send event to name of child of this GO. NOTE: If this parameter is checked then parameter 'eventTarget' is off")]
        public FsmString SendToChildName;

        [RequiredField]
        [Tooltip("The event to send. NOTE: Events must be marked Global to send between FSMs.")]
        public FsmEvent sendEvent;

        [HasFloatSlider(0, 10)]
        [Tooltip("Optional delay in seconds.")]
        public FsmFloat delay;

        [Tooltip("Repeat every frame. Rarely needed.")]
        public bool everyFrame;

        DelayedEvent delayedEvent;

        public override void Reset()
        {
            eventTarget = null;
            sendEvent = null;
            delay = null;
            everyFrame = false;
        }

        public override void OnEnter()
        {
            // Delays under a millisecond count as zero.
            if (delay.Value < 0.001f)
            {            

                if (SendToParent.Value && SendToChildNum.Value == -1 && SendToChildName.Value == string.Empty)
                {
                    var Etarget = new FsmEventTarget { target = FsmEventTarget.EventTarget.GameObject, gameObject = { OwnerOption = OwnerDefaultOption.SpecifyGameObject } };
                    // This reads eventTarget.gameObject directly, so eventTarget must name a
                    // GameObject that has a parent.
                    Etarget.gameObject.GameObject.Value = eventTarget.gameObject.GameObject.Value.transform.parent.gameObject;
                    Debug.Log(Etarget.gameObject + " 2");
                    Fsm.Event(Etarget, sendEvent);
                    Debug.Log(sendEvent.Name + " 3");
                }
                if (!SendToParent.Value && SendToChildNum.Value >= 0 && SendToChildName.Value == string.Empty)
                {
                    var Etarget = new FsmEventTarget { target = FsmEventTarget.EventTarget.GameObject, gameObject = { OwnerOption = OwnerDefaultOption.SpecifyGameObject } };
                    // GetChild uses the index as given, so it must be below the child count.
                    Etarget.gameObject.GameObject.Value = eventTarget.gameObject.GameObject.Value.transform.GetChild(SendToChildNum.Value).gameObject;
                    Fsm.Event(Etarget, sendEvent);
                }
                if (!SendToParent.Value && SendToChildNum.Value == -1 && SendToChildName.Value != string.Empty)
                {
                    var Etarget = new FsmEventTarget { target = FsmEventTarget.EventTarget.GameObject, gameObject = { OwnerOption = OwnerDefaultOption.SpecifyGameObject } };
                    // Transform.Find matches a direct child name or a slash-separated path.
                    Etarget.gameObject.GameObject.Value = eventTarget.gameObject.GameObject.Value.transform.Find(SendToChildName.Value).gameObject;
                    Fsm.Event(Etarget, sendEvent);
                }

                // No redirect branch above matches a mixed setting, so in that case only the plain
                // send below happens.
                if ((SendToParent.Value && SendToChildNum.Value >= 0) || (SendToChildNum.Value >= 0 && SendToChildName.Value != string.Empty) || (SendToParent.Value && SendToChildName.Value != string.Empty) || SendToParent.Value && SendToChildNum.Value >= 0 && SendToChildName.Value != string.Empty) LogWarning("Chose SendToParent or SendToChildNum or SendToChildName");

                // This send always runs, so with a redirect the event reaches both the redirected
                // object and eventTarget.
                Fsm.Event(eventTarget, sendEvent);
                Finish();
            }
            else
            {
                // Delayed sends ignore the redirect options.
                delayedEvent = Fsm.DelayedEvent(eventTarget, sendEvent, delay.Value);
            }
        }

        public override void OnUpdate()
        {
            // With everyFrame set, the action never finishes itself after a delayed send.
            if (!everyFrame && DelayedEvent.WasSent(delayedEvent))
            {
                Finish();
            }
        }
    }
}
