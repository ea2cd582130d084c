/*
 * Loads a clip from Sounds by name and plays it. When dontDestroy is set, it plays on a new
 * AudioSource under the global migration object; otherwise it plays through Audio.PlaySound. With
 * a finish event, OnUpdate counts elapsed time and sends the event once the clip's length has
 * passed.
 */
using UnityEngine;
using Beldero.Utils;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("FF2_Oleg")]
	public class RZ_PlayClipByName : FsmStateAction
	{
		public FsmString clipName;

		public FsmEvent finishEvent;
		public FsmBool dontDestroy;
		public FsmFloat volume = 1f;
		public FsmFloat speed = 1f;

		private GameObject s;

		private float length;
		private float time;

		public override void OnEnter()
		{
			AudioClip Aclip = Resources.Load("Sounds/" + this.clipName.Value) as AudioClip;
			if(Aclip == null)
			{
				Finish();
			}
			else
			{
				this.length = Aclip.length;
				this.time = 0F;
				if(dontDestroy.Value)
				{
					GameObject go = new GameObject();
					AudioSource s = go.AddComponent<AudioSource>();
					s.clip = Aclip;
					s.Play();
					go.transform.parent = FsmVariables.GlobalVariables.GetFsmGameObject("Total/MigrationObject").Value.transform;
					go.AddComponent<Total_DestroyOneShotAudio>();
				}
				else
				{
					Audio.PlaySound(Aclip, volume.Value, speed.Value);
				}
			}

			// Without a finish event the action ends here; otherwise it stays active until
			// OnUpdate sees the clip length elapse.
			if(finishEvent == null)
			{
				Finish();
			}
		}

		public override void OnUpdate()
		{
			time += Time.deltaTime;
			if(time > length)
			{
				if(finishEvent != null)
				{
					this.Fsm.Event(finishEvent);
				}
				Finish();
			}
		}
	}
}
