/*
 * Plays the assigned AudioClip through Audio.PlaySound with the given volume, speed and loop flag,
 * and moves the returned source to the main camera. Without waitForEnd it finishes at once. With
 * waitForEnd, it finishes in the first update where that source has stopped.
 */
using UnityEngine;
using Beldero.Utils;

namespace HutongGames.PlayMaker.Actions
{

	[ActionCategory("FF2_Alex")]
	[Tooltip("Plays an Audio Clip at a position defined by a Game Object or Vector3. If a position is defined, it takes priority over the game object. This action doesn't require an Audio Source component, but offers less control than Audio actions.")]
	public class RZ_PlaySound : FsmStateAction
	{
		public FsmOwnerDefault gameObject;

		[HasFloatSlider(0, 1)]
		public FsmFloat volume = 1f;
		public FsmFloat speed = 1f;

		[ObjectType(typeof(AudioClip))]
		[TitleAttribute("Audio Clip")]
		[RequiredField]
		public FsmObject clip;
		public FsmBool loop = false;
		public FsmBool waitForEnd = false;

		private AudioSource audioSource;

		public override void Reset()
		{
			gameObject = null;
			clip = null;
			volume = 1f;
			speed = 1f;
			loop = false;
			waitForEnd = false;
		}

		public override void OnEnter()
		{
			DoPlaySound();

			// With loop and waitForEnd both set, the source keeps playing, so the action stays
			// active until the state is left.
			if(!waitForEnd.Value)
			{
				Finish();
			}
		}

		void DoPlaySound()
		{
			AudioClip playClip = clip.Value as AudioClip;
			if(playClip == null)
			{
				LogWarning("Missing Audio Clip!");
				Finish();
				return;
			}

			audioSource = Audio.PlaySound(playClip, volume.Value, speed.Value, false, loop.Value).source;

            // The move is skipped when no source came back.
            if(audioSource)
            {
                audioSource.transform.position = Camera.main.transform.position;
            }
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
