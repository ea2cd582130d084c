/*
 * Sets the velocity of a target's Rigidbody2D on entering the state; when EveryFrame is set, it
 * overwrites the velocity on each update while the state is active.
 */
using UnityEngine;


namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("FF3_Dev")]
    public class DK_CON_RIGIDBODY2D_VELOCITY : FsmStateAction
    {
        public FsmOwnerDefault gameObject;
        public FsmVector2 Velocity;
        public FsmBool EveryFrame;

        private GameObject go;
        private Rigidbody2D rb2d;

        public override void OnEnter()
        {
            go = Fsm.GetOwnerDefaultTarget(gameObject);
            rb2d = go.GetComponent<Rigidbody2D>();
            rb2d.velocity = Velocity.Value;

            // Finishing here stops OnUpdate from running, so the velocity is applied just once.
            if(!EveryFrame.Value)
                Finish();
        }

        public override void OnUpdate()
        {
            rb2d.velocity = Velocity.Value;
        }

       
    }
}
