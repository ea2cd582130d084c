/*
 * Plays the owner's spoken name in the current language from Resources. The name is either the
 * owner's name up to its first underscore, or the tag of its fourth ancestor with "_ANIMALS/"
 * removed. The clip is loaded from Sounds/, the lower-cased language string and that name. Without
 * finishEvent the action finishes as soon as playback starts. With one, OnUpdate adds up elapsed
 * time against the clip length and then sends the event.
 */
using UnityEngine;
using Beldero.Utils;

namespace HutongGames.PlayMaker.Actions
{
  [ActionCategory("FF2_Nico")]
  [Tooltip("Plays an Audio Clip at a position defined by a Game Object or Vector3. If a position is defined, it takes priority over the game object. This action doesn't require an Audio Source component, but offers less control than Audio actions.")]
  public class AN_COO_PlayFoodNameByTag : FsmStateAction
  {
    public FsmFloat speed = 1f;
    public MuteTypes MuteType;
    public FsmEvent finishEvent;
    private string name;
    private float length;
    private float time;
    public override void OnEnter()
    {
            switch (this.MuteType)
      {
        case MuteTypes.FoodName:
          string ownerName = this.Owner.transform.name;
          if (ownerName.Contains("_"))
          {
            // Example: "APPLE_02" gives "APPLE"; a name with no underscore is used whole.
            this.name = ownerName.Substring(0, ownerName.IndexOf("_"));
                        break;
          }
          this.name = ownerName;
          break;
        case MuteTypes.PersName:
          // Walks exactly four parent levels up from the owner.
          this.name = this.Owner.transform.parent.parent.parent.parent.tag.Replace("_ANIMALS/", string.Empty);
          break;
      }
      AudioClip clip = Resources.Load($"Sounds/{GlobalSingletonBehaviour<AppState>.instance.currentLangStr.ToLower()}/" + this.name) as AudioClip;
      // A missing clip finishes the action without sending finishEvent.
      if (clip == null)
      {
                this.Finish();

            }
      else
      {
        this.length = clip.length;
        // time restarts at 0 on each entry, and length sets how long OnUpdate waits.
        this.time = 0.0f;
                Audio.PlaySound(clip, 1f, this.speed.Value, false, false, null, null);
                if (this.finishEvent == null) this.Finish();

            }


    }

    public override void OnUpdate()
    {
            // Fires finishEvent once the clip's length has passed.
            this.time += Time.deltaTime;
            if (this.time < this.length)
                return;
            if (this.finishEvent != null)
        this.Fsm.Event(this.finishEvent);
          this.Finish();

        }
    }
} 
