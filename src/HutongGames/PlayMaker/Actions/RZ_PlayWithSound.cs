/*
 * Plays a named legacy Animation clip on the target through Anim.PlayWithSound. When Resources has
 * a clip at Sounds/ plus tag plus animation name, it plays that sound alongside. If waitForEndAnim
 * is set and the target is already animating, the start waits for the first update in which it has
 * stopped. The started event fires on start; the finish event fires once the Animation stops after
 * this action started it.
 */
using UnityEngine;
using Beldero.Utils;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("FF2_Alexo")]
	public class RZ_PlayWithSound : FsmStateAction
	{
		[Tooltip("Game Object to play the animation on.")]
		[RequiredField]
		public FsmOwnerDefault gameObject;

		[Tooltip("The name of the animation to play.")]
		[UIHint(UIHint.Animation)]
		public FsmString animationName;
		public FsmFloat animationSpeed = 1f;

		[Tooltip("Event to send when the animation is finished playing. NOTE: Not sent with Loop or PingPong wrap modes!")]
		public FsmEvent finishEvent;

		[Tooltip("Event to send when the animation loops. If you want to send this event to another FSM use Set Event Target. NOTE: This event is only sent with Loop and PingPong wrap modes.")]
		public FsmEvent startedEvent;
		public FsmFloat audioVolume = 1f;

		public FsmBool waitForEndAnim = false;
		public FsmBool getOwnerTag = false;
		[Tooltip("true == loop; 0false == onse")]
		public FsmBool loopMode;
		public FsmString tag;

		[Tooltip("Stop playing animation when this state is exited.")]
		public bool stopOnExit;

		/// <summary>
		/// OnUpdate flips the shared waitForEndAnim variable after a delayed start; OnExit writes
		/// this entry copy back so the next entry sees the original setting.
		/// </summary>
		private bool storeNeedToWait;
		/// <summary>
		/// Set only by StartClip, so the finish event is sent only after this action has actually
		/// played something.
		/// </summary>
		private bool animstarted;
		private float prevAnimTime;

		private GameObject go;
		private GameObject audioSourceGO;

		private AnimationState anim;
		private AudioClip clip;
		private Animation animComponent;

		public override void OnEnter()
		{
			animstarted = false;

			storeNeedToWait = waitForEndAnim.Value;

			DoPlayAnimation();
		}

		/// <summary>
		/// The sound path joins tag and clip name with no separator: tag Fox and clip Jump load
		/// Sounds/FoxJump. With getOwnerTag on, the owner's tag is first written into the tag
		/// variable. The sound loops only in Loop wrap mode.
		/// </summary>
		void StartClip(GameObject obj, string clipName, float speed, UnityEngine.WrapMode wrapmode)
		{
			Anim.PlayWithSound(obj, clipName, speed, false, wrapmode, audioVolume.Value, null, loopMode.Value);
			animstarted = true;
			if(getOwnerTag.Value)
				tag.Value = Owner.tag;
			clip = Resources.Load("Sounds/" + tag.Value + clipName) as AudioClip;
			if(clip)
			{
				audioSourceGO = Audio.PlaySound(clip, audioVolume.Value, speed, false, wrapmode == UnityEngine.WrapMode.Loop).source.gameObject;
			}
		}

		void DoPlayAnimation()
		{
			go = Fsm.GetOwnerDefaultTarget(gameObject);
			if(go)
			{
				if(animComponent = go.GetComponent<Animation>())
				{
					animComponent.wrapMode = UnityEngine.WrapMode.Once;
					if(string.IsNullOrEmpty(animationName.Value))
					{
						LogWarning("Missing animName or no GO!");
						Finish();
						return;
					}

					anim = animComponent[animationName.Value];
					if(anim == null)
					{
						LogError("Missing animation: " + animationName.Value);
						Finish();
						return;
					}

					UnityEngine.WrapMode wrapmode;

					if (loopMode.Value == false)
						wrapmode = UnityEngine.WrapMode.Once;
					else
						wrapmode = UnityEngine.WrapMode.Loop;

					// Delayed start: OnUpdate starts the clip once the component stops playing.
					if (waitForEndAnim.Value && animComponent.isPlaying)
					    return;

					StartClip(go, animationName.Value, animationSpeed.Value, wrapmode);
					prevAnimTime = anim.time / Mathf.Abs(animationSpeed.Value);
					if(startedEvent != null)
						Fsm.Event(startedEvent);
					// A looping clip without a finish event ends the action here, since OnUpdate
					// finishes only when the Animation stops.
					if(loopMode.Value && finishEvent == null)
					    Finish();
				}
				else
				{
					Debug.LogError("Havent Animation/Animator Component! obj.name = " + go.name + "animClipName = " + 
						animationName.Value + "fsmOwnerName = " + Fsm.OwnerName);
					Finish();
				}
			}
		}

		public override void OnUpdate()
		{
			// Stop wait state if Animation component is missing
			if (go == null || anim == null) 
			{
				Finish();
				return;
			}
			
			if (!go.GetComponent<Animation>().isPlaying && animstarted == true)
			{
				if(finishEvent != null)
					Fsm.Event(finishEvent);
				Finish();
				return;
			}
			
			// Reached only for a delayed start, while animstarted is still false; the flag is
			// flipped so this branch runs once.
			if(waitForEndAnim.Value && !go.GetComponent<Animation>().isPlaying)
			{
				UnityEngine.WrapMode wrapmode;
				if(loopMode.Value == false)
					wrapmode = UnityEngine.WrapMode.Once;
				else
					wrapmode = UnityEngine.WrapMode.Loop;

				StartClip(go, animationName.Value, animationSpeed.Value, wrapmode);
				
				waitForEndAnim.Value = !waitForEndAnim.Value;
				prevAnimTime = anim.time / Mathf.Abs(animationSpeed.Value);
				Fsm.Event(startedEvent);
				if(finishEvent == null)
				    Finish();
			}
		}

		public override void OnExit()
		{
			waitForEndAnim.Value = storeNeedToWait;
			if (stopOnExit) StopAnimation();
		}

		/// <summary>
		/// Rewinds each playing state to time 0, samples it so the object takes that pose, then
		/// disables it; the sound clip is aborted afterwards.
		/// </summary>
		void StopAnimation()
		{
			if (go != null && go.GetComponent<Animation>() != null)
			{
				Animation animation = go.GetComponent<Animation>();
				
				if (animation != null)
				{
					foreach (AnimationState state in animation)
					{
						string stateName = state.name;
						if (animation.IsPlaying(stateName))
						{
							animation[stateName].time = 0;
							animation[stateName].enabled = true;
							animation.Sample();
							animation[stateName].enabled = false;
						}
					}
				}
				Audio.AbortSound(clip);
			}
		}
	}
}
