/*
 * Activates the owner's child named Android when the state is entered.
 */
namespace HutongGames.PlayMaker.Actions
{
    public class RZ_PlatformSetActiveGO : FsmStateAction
    {
        public override void OnEnter ()
        {
            Owner.GetChildByName ("Android").SetActive(true);
        }
    }
}
