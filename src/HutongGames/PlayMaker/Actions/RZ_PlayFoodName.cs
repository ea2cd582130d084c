/*
 * Builds a clip name from the owner's hierarchy and loads it from Sounds under the language in the
 * global Total/GameLang string. It plays the clip at full volume. With a finish event set, it
 * stays active and sends that event once the clip's length has passed.
 */
using UnityEngine;
using Beldero.Utils;

namespace HutongGames.PlayMaker.Actions
{
    public class RZ_PlayFoodName : FsmStateAction
    {
        public MuteTypes MuteType;
        public FsmEvent finishEvent;
        public FsmFloat speed = 1f;

        private string name;
        private float length;
        private float time;

        public override void OnEnter()
        {
            switch(MuteType)
            {
                case MuteTypes.FoodName:
                    // FoodName mode uses the grandparent's name up to its first underscore, so
                    // Apple_02 gives Apple; a name without an underscore is used whole.
                    string FoodName = Owner.transform.parent.parent.name;
                    if(FoodName.Contains("_"))
                    {
                        name = FoodName.Substring(0, FoodName.IndexOf("_"));
                    }
                    else
                    {
                        name = FoodName;
                    }
                    break;
                case MuteTypes.PersName:
                    // PersName mode takes the tag of the owner's fourth ancestor with _ANIMALS/
                    // removed, so _ANIMALS/Cat gives Cat.
                    name = Owner.transform.parent.parent.parent.parent.tag.Replace("_ANIMALS/", string.Empty);
                    break;
            }
            // With language en and name Cat, this loads Sounds/en/Cat; a missing clip finishes the
            // action silently.
            AudioClip clip = Resources.Load("Sounds/" + FsmVariables.GlobalVariables.GetFsmString("Total/GameLang").Value + "/" + name) as AudioClip;
            if(clip == null)
            {
                Finish();
                return;
            }
            this.length = clip.length;
            this.time = 0F;

            Audio.PlaySound(clip, 1f, speed.Value);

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
