/*
 * Loads a clip from Resources by name under Sounds/ and plays it through Audio.PlaySound with
 * volume, speed and loop, placing the source at the main camera. Without waitForEnd it finishes at
 * once; otherwise it finishes once the source stops.
 */
using UnityEngine;
using Beldero.Utils;

namespace HutongGames.PlayMaker.Actions
{

	[ActionCategory("FF2_Alex")]
	[Tooltip("Plays an Audio Clip at a position defined by a Game Object or Vector3. If a position is defined, it takes priority over the game object. This action doesn't require an Audio Source component, but offers less control than Audio actions.")]
	public class RZ_PlaySoundByName : FsmStateAction
	{
		[TitleAttribute("Audio Clip")]
		[RequiredField]
		public FsmString clipName;

		private AudioSource audioSource;

		[HasFloatSlider(0, 1)]
		public FsmFloat volume = 1f;
		public FsmFloat speed = 1f;
		public FsmBool loop = false;
		public FsmBool waitForEnd = false;

		/// <summary>
		/// clipName is left as it was; only the playback settings get defaults.
		/// </summary>
		public override void Reset()
		{
			volume = 1f;
			speed = 1f;
			loop = false;
			waitForEnd = false;
		}

		public override void OnEnter()
		{
			DoPlaySound();

			if(!waitForEnd.Value)
			{
				Finish();
			}
		}

		void DoPlaySound()
		{
			// A name of Click loads Sounds/Click; a missing clip logs a warning and finishes.
			AudioClip playClip = Resources.Load("Sounds/" + clipName.Value) as AudioClip;
			if(playClip == null)
			{
				LogWarning("Missing Audio Clip!");
				Finish();
				return;
			}

			audioSource = Audio.PlaySound(playClip, volume.Value, speed.Value, false, loop.Value).source;
			audioSource.transform.position = Camera.main.transform.position;
		}

		public override void OnUpdate()
		{
			// if the audio clip was set to stop, finish the state
			if (waitForEnd.Value && !audioSource.isPlaying)
			{
				Finish();
			}
		}
	}
}
