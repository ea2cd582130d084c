using UnityEngine;

namespace HutongGames.PlayMaker.Actions

{
	[ActionCategory("FF2_Garrovex")]
	public class RZ_SetPlayingAnimationTime : FsmStateAction
	{
        public FsmOwnerDefault gameObject;

        public FsmFloat animTime = new FsmFloat {UseVariable = false}; //if we're going to update it every frame, we don't want to have to create a new variable can we...
        
        public FsmBool normalize = true;

		public FsmBool everyFrame = false;
		
		private GameObject go;
		private bool useOwner;
		
		public override void Reset()
		{
			animTime.Value = 0f;
            normalize.Value = true;
			everyFrame =false;
		}

		public override void OnEnter()
		{
			go = Fsm.GetOwnerDefaultTarget(gameObject);
            useOwner = (gameObject.OwnerOption == OwnerDefaultOption.UseOwner);   

			DoResetAnimations();
			if (!everyFrame.Value)
			{ 
				Finish();
			}
		}

		public override void OnUpdate()
		{ 
			DoResetAnimations();
		}
		
		void DoResetAnimations()
		{
			//value less than 0 will throw an error, so just set to 0 here
			if (animTime.Value < 0) animTime.Value = 0;
			
			Animation animation = go.GetComponent<Animation>();
			string name;
			float time;
			
			// Samples every state but only moves those currently playing when the owner is used;
			// for any other target every clip is posed, playing or not.
			foreach (AnimationState state in animation)
			{
				name = state.name;

                if (animation.IsPlaying(name) || !useOwner)
				{
					AnimationClip clip = animation.GetClip(name);
					
					if (normalize.Value)
					{
						time = animTime.Value > 1 ? 1 : animTime.Value;
						time *= clip.length;
					} else
					{
						time = animTime.Value > clip.length ? clip.length : animTime.Value;
					}
					
					animation[name].time = time;
					animation[name].enabled = true;
					// Enabling, sampling and disabling applies the pose at that time once without
					// letting the clip keep advancing.
					animation.Sample();
					animation[name].enabled = false;
				}
			}
		}
	}
}
