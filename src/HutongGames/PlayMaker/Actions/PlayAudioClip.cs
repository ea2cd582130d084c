/*
 * Loads an AudioClip from Resources under "Sounds/" plus clipName and passes it to Audio.PlaySound
 * with the volume and speed values. It then sends startEvent. When finishEvent is set, the action
 * stays active for the clip's length and then sends that event.
 */
using Beldero.Utils;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    public class PlayAudioClip : FsmStateAction
    {
        public FsmString clipName;
        public FsmEvent startEvent;
        public FsmEvent finishEvent;

        private float length;
        private float time;

        public FsmFloat volume = 1f;
        public FsmFloat speed = 1f;

        public override void OnEnter()
        {
            AudioClip clip = Resources.Load("Sounds/" + clipName.Value) as AudioClip;
			
            // A clip that fails to load ends the action without sending startEvent or finishEvent.
            if(clip == null)
            {
                Finish();
                return;
            }

            this.length = clip.length;
            this.time = 0;

            Audio.PlaySound(clip, volume.Value, speed.Value);
            Fsm.Event(startEvent);

            // Without a finish event the action ends at once; with one OnUpdate waits out the
            // clip length and sends it.
            if (finishEvent == null)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            // Elapsed time uses scaled Time.deltaTime and is compared with clip.length in seconds,
            // so a speed other than 1 does not change the wait.
            time += Time.deltaTime;
            if(time > length)
            {
                if (finishEvent != null)
                {
                    Fsm.Event(finishEvent);
                }
                Finish();
            }
        }
    }
}
