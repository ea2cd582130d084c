/*
 * Jitters a target object each frame by setting its local position to a random point within a
 * circle of radius ShakeRadius around its parent's origin, for as long as the state is active.
 */
using UnityEngine;
using DG.Tweening;


namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("FF3_DK")]
    public class DK_CON_ShakeObject : FsmStateAction
    {
        public FsmOwnerDefault GO;
        public FsmFloat ShakeRadius;
        private GameObject gameObject;

        public override void OnEnter()
        {
            gameObject = Fsm.GetOwnerDefaultTarget(GO);
        }

        public override void OnUpdate()
        {
          
               // The Vector2 converts to a Vector3 with a z of 0, and the offset replaces the
               // position instead of being added to it, so the original local position is not
               // kept.
               gameObject.transform.localPosition = Random.insideUnitCircle * ShakeRadius.Value;



        }
        
        public void ShakeObject()
        {
            
            
            
        }

     
    }
}
