/*
 * Copies the animName string into Store on entering the state and finishes at once. The gameObject
 * field is never read, so no Animation component is queried.
 */
namespace HutongGames.PlayMaker.Actions
{
    [Tooltip("Not Work With -1 Speed!!!")]
    public class GetAnimClipName : FsmStateAction
    {
        [Tooltip("Game Object to play the animation on.")]
        [RequiredField]
        public FsmOwnerDefault gameObject;

        [UIHint(UIHint.Animation)]        
        [Tooltip("The name of the animation to play.")]
        public FsmString animName;

        public FsmString Store;


        public override void OnEnter()
        {
            Store.Value = animName.Value;
            Finish();
        }    
    }
}
