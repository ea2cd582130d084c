/*
 * Searches the whole child tree of the target for objects named ROT_CONTROL, GLAZ_R_CONTROL or
 * GLAZ_L_CONTROL. Each match is deactivated when DisactiveFace is set, or destroyed otherwise.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions {

    [ActionCategory("FF2_Tomas")]
    public class RZ_DestroyFace : FsmStateAction   {

        [Tooltip("The GameObject to search.")]
        [RequiredField]
        public FsmOwnerDefault gameObject;

        public FsmBool DisactiveFace;

        public override void OnEnter()
        {           
            DoGetChildByName(Fsm.GetOwnerDefaultTarget(gameObject));
        }
        private void DoGetChildByName(GameObject root)
        {

            foreach (Transform child in root.transform)
            {
                if (child.name == "ROT_CONTROL" || child.name == "GLAZ_R_CONTROL" || child.name == "GLAZ_L_CONTROL")
                {
                    if(DisactiveFace.Value)
                    {
                        child.gameObject.SetActive(false);
                    }
                    else
                    {
                        Object.Destroy(child.gameObject);
                    }
                }
                
                    // Recursion also enters matched children, since both deactivation and the
                    // deferred Destroy leave them in the tree.
                    DoGetChildByName(child.gameObject);
            }
            

            // Finish is called at the end of every recursive call, not only the top-level one.
            Finish();
        }
    }
}
