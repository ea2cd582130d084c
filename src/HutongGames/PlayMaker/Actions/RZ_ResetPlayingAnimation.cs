/*
 * For each target GameObject, rewinds every clip playing on its legacy Animation component to time
 * 0, applies that pose and stops the clip. It also removes AudioSource components on
 * AudioController's object whose clip name equals the animation state's name. An exception while
 * walking the targets is logged, and the action still finishes.
 */
using Beldero.Utils;
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("FF2_DevA")]
    public class RZ_ResetPlayingAnimation : FsmStateAction
    {
        public FsmOwnerDefault[] gameObject;

        public override void OnEnter()
        {
            try
            {
                for (int t = 0; t < gameObject.Length; t++)
                {
                    GameObject go = Fsm.GetOwnerDefaultTarget(gameObject[t]);
                    ResetAnimation(go);
                }
            }
            catch
            {
                Debug.Log(" ERROR  RZ_ResetPlayingAnimation  ERROR");
                Finish();
            }

            Finish();
        }


        public void ResetAnimation(GameObject go)
        {
            if (go)
            {
                Animation animation;
                if ((animation = go.GetComponent<Animation>()) != null)
                {
                    foreach (AnimationState animationState in animation)
                    {
                        string name = animationState.name;
                        if (animation.IsPlaying(name))
                        {
                            // Enabling the state, sampling, then disabling it poses the object at
                            // frame 0 and leaves the clip stopped; without Sample the pose would
                            // stay where playback left it.
                            animation[name].time = 0f;
                            animation[name].enabled = true;
                            animation.Sample();
                            animation[name].enabled = false;

                            var AudioSources = AudioController.Instance.transform.GetComponents<AudioSource>();
                            for (int j = 0; j < AudioSources.Length; j++)
                            {
                                // Sound and animation are matched by name only, so a sound belongs
                                // to an animation by sharing its clip name.
                                if (AudioSources[j].clip.name == name)
                                {
                                    Object.Destroy(AudioSources[j]);
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
