/*
 * Applies the configured mass, gravity scale and simulation flag, plus optional interpolation and
 * continuous collision detection, to the Rigidbody2D on the target object, then finishes in the
 * same frame.
 */
using UnityEngine;


namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("FF3_Dev")]
    public class DK_CON_RIGIDBODY2D : FsmStateAction
    {
        public FsmOwnerDefault gameObject;
        public FsmFloat Mass;
        public FsmFloat GravityScale;
        public FsmBool Interpolatate;
        public FsmBool Simulated;
        public FsmBool ContiniousDetectionMode;
        
        private GameObject go;
        private Rigidbody2D rb2d;

       
        public override void OnEnter()
        {
            go = Fsm.GetOwnerDefaultTarget(gameObject);
            
            rb2d = go.GetComponent<Rigidbody2D>();
            
            // Interpolation and continuous detection are only ever switched on here; when their
            // flags are false, the body keeps whatever modes it already had.
            if (Interpolatate.Value)
                rb2d.interpolation = RigidbodyInterpolation2D.Interpolate;
            
            rb2d.mass = Mass.Value;
            rb2d.simulated = Simulated.Value;
           
            if (ContiniousDetectionMode.Value)
                rb2d.collisionDetectionMode = CollisionDetectionMode2D.Continuous;
            
            rb2d.gravityScale = GravityScale.Value;
            Finish();
        }
     
       
    }
}
