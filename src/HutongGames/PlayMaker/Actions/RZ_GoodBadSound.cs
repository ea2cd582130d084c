/*
 * Plays a random clip from a fixed good or bad list, loaded from Resources under the current
 * language folder. It then either finishes at once or waits for the clip's length and sends
 * finishEvent. Mute mode instead destroys each AudioSource on the audio controller whose clip name
 * is in either list.
 */
namespace HutongGames.PlayMaker.Actions
{

	
	[ActionCategory("FF2_Anton")]
	public class RZ_GoodBadSound : FsmStateAction
	{
		UnityEngine.AudioClip said;
		public GoodOrBad mode;
		public FsmEvent finishEvent;
		public FsmFloat volume = 1;
		public FsmFloat speed = 1;
		float length;
		float time;
		string sound;
		string [] good;
		string [] bad;

		public override void OnEnter() 
		{
			good = new string[10]{"R_011", "R_022", "R_033", "R_044", "R_055", "R_066", "R_077", "R_088", "R_099", "R_100"};
			bad = new string[10]{"W_011", "W_022", "W_033", "W_044", "W_055", "W_066", "W_077", "W_088", "W_077", "W_088"};
			switch(mode)
			{
				case GoodOrBad.good:
					// Integer Random.Range excludes its max, so with 10 names the index drawn is 0
					// to 8.
					int goodIndex = UnityEngine.Random.Range(0, good.Length - 1);
					sound = good[goodIndex];
					break;
				case GoodOrBad.bad:
					int badIndex = UnityEngine.Random.Range(0, bad.Length - 1);
					sound = bad[badIndex];
					break;
				case GoodOrBad.mute:
					Beldero.Utils.AudioController aud = Beldero.Utils.MonoBehaviourSingleton<Beldero.Utils.AudioController>.Instance;

					UnityEngine.AudioSource[] va = aud.transform.GetComponents<UnityEngine.AudioSource>();

					for(int i = 0; i < va.Length; i++)
					{
						// bad.Length bounds both arrays here; both arrays hold 10 names.
						for(int j = 0; j < bad.Length; j++)
						{
							if(va[i].clip.name == good[j] || va[i].clip.name == bad[j])
							{
								UnityEngine.Object.Destroy(va[i]);
							}
						}
					}
					break;
			}

			UnityEngine.AudioClip audioClip = UnityEngine.Resources.Load("Sounds/" + GlobalSingletonBehaviour<AppState>.instance.currentLangStr.ToLower() + "/" + sound) as UnityEngine.AudioClip;

			// If no clip loads, the action finishes without waiting, and OnUpdate does not run.
			if(audioClip == null)
			{
				Finish();
			}
			else
			{
				length = audioClip.length;
				time = 0f;

				Beldero.Utils.Audio.PlaySound(audioClip, volume.Value, speed.Value);
			}
			// When finishEvent is null, the action ends right after playback starts, so OnUpdate
			// never times the clip.
			if(finishEvent == null)
			{
				Finish();
			}
		}

		public override void OnUpdate() 
		{
			time += UnityEngine.Time.deltaTime;
			// time adds up frame deltas from 0, so with a 2-second clip finishEvent fires on the
			// first frame past 2 seconds.
			if(time > length)
			{
				if(finishEvent != null)
				{
					Fsm.Event(finishEvent);
				}

				Finish();
			}
		}
	}
}
