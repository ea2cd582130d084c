/*
 * Reads, rather than sets, the playback time of one named AnimationState on the target into the
 * time variable. The value is either seconds or the normalized fraction. It runs once, or on every
 * frame while everyFrame is true.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [Tooltip("Sets the current Time of an Animation, Normalize time means 0 (start) to 1 (end); useful if you don't care about the exact time. Check Every Frame to update the time continuosly.")]
	public class GetAnimTime : FsmStateAction
    {
		[RequiredField]
		[CheckForComponent(typeof(Animation))]
        public FsmOwnerDefault gameObject;

		[UIHint(UIHint.Animation)]
        [RequiredField]
        public FsmString animName;

        public FsmFloat time;

		public bool normalized;
		
		public bool everyFrame;

        public override void Reset()
        {
            gameObject = null;
            animName = null;
            time = null;
            normalized = false;
            everyFrame = false;
        }

		public override void OnEnter()
		{
			// The target is resolved on each call: UseOwner gives the FSM owner, and any other
			// option gives the current value of the chosen GameObject variable.
			DoGetAnimationTime(gameObject.OwnerOption != OwnerDefaultOption.UseOwner?gameObject.GameObject.Value:Owner);

			if (!everyFrame)
			{
				Finish();
			}
		}

		public override void OnUpdate()
		{
			DoGetAnimationTime(gameObject.OwnerOption != OwnerDefaultOption.UseOwner?gameObject.GameObject.Value:Owner);
		}

		void DoGetAnimationTime(GameObject go)
		{           
			// A null target returns silently. A missing Animation component or clip logs a warning
			// instead. In all three cases time keeps its previous value.
			if (go == null)
			{
				return;
			}

			if (go.GetComponent<Animation>() == null)
			{
				LogWarning("Missing animation component: " + go.name);
				return;
			}
			
			AnimationState anim = go.GetComponent<Animation>()[animName.Value];
			
			if (anim == null)
			{
				LogWarning("Missing animation: " + animName.Value);
				return;
			}

            // normalizedTime is the position as a fraction of the clip length, so halfway through
            // a 2-second clip gives 0.5, while time gives 1.0 seconds.
            if (normalized)
                time.Value = anim.normalizedTime;
            else
                time.Value = anim.time;
		}	
	}
}
