/*
 * Sends one of two FSM events when the chosen mouse button goes down or up, polling on entry and
 * every frame after. It never finishes on its own, so it keeps watching until the state is left.
 * If down and up both report in one frame, both events are sent, down first.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{

    [ActionCategory("FF2_Alex")]
    public class RZ_OnMouseButtonSpy : FsmStateAction
    {
        [RequiredField]
        public MouseButton button;
        public FsmEvent OnMouseButtonDown;
        public FsmEvent OnMouseButtonUp;

        public override void Reset()
        {
            button = MouseButton.Left;
        }

        public override void OnEnter()
        {
            DoSpy();
        }

        public override void OnUpdate()
        {
            DoSpy();
        }

        void DoSpy()
        {
            if (InputMT.GetMouseButtonDown((int)button))
                Fsm.Event(OnMouseButtonDown);

            if (InputMT.GetMouseButtonUp((int)button))
                Fsm.Event(OnMouseButtonUp);
        }
    }

}
