/*
 * PlayMaker action that configures the hint hand and points it at the first remaining dotted line.
 * It stores the total animation time from math into storeTime, then starts the move. With no lines
 * left, it finishes without moving the hand or writing storeTime.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Caltavel_CAKE")]
    public class AG_PIC_HandGo : FsmStateAction
    {
        public FsmOwnerDefault Hand;
        public FsmFloat appearTime;
        public FsmFloat speed;
        public FsmFloat zPos;
        public FsmGameObject DotLineParent;
        public FsmFloat storeTime;

        public override void OnEnter()
        {
            GameObject hand = Fsm.GetOwnerDefaultTarget(Hand);
            AG_PIC_Hand handPIS = hand.GetComponent<AG_PIC_Hand>();
            handPIS.appearTime = appearTime.Value;
            handPIS.speed = speed.Value;
            handPIS.zPos = zPos.Value;
            if(DotLineParent.Value.transform.childCount < 1)
            {
                Finish();
                return;
            }
            handPIS.DotLine = DotLineParent.Value.transform.GetChild(0).gameObject;
            // math must run before go because Move reads the endpoints that math sets.
            storeTime.Value = handPIS.math();
            handPIS.go();
            Finish();
        }
    }
}
