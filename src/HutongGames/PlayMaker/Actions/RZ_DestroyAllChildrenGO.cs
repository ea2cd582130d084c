/*
 * Destroys the children of the target object, keeping any whose name appears in ExcludedNamesGo,
 * then finishes. Destroy takes effect at the end of the frame, so the children stay present for
 * the rest of this frame.
 */
using System.Collections.Generic;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions {

    [ActionCategory("FF2_Viktor")]
    public class RZ_DestroyAllChildrenGO:FsmStateAction  {
        public FsmOwnerDefault gameObject;

        public FsmString[] ExcludedNamesGo;

        /// <summary>
        /// The names excluded on this entry into the state.
        /// </summary>
        List<string>_lstString=new List<string>();


        public override void OnEnter()
        {
            // The list is rebuilt on each entry so that changed names take effect.
            _lstString.Clear();
            for(int i=0;i<ExcludedNamesGo.Length;i++)
            {
                _lstString.Add(ExcludedNamesGo[i].Value);
            }

            var go = Fsm.GetOwnerDefaultTarget(gameObject);
            var childCount = go.transform.childCount;
            if (childCount > 0)
            {
                // Walks from the last index to the first. Because Destroy is deferred, every index
                // stays valid during the loop, and an empty exclusion array destroys every child.
                for (var i = childCount - 1; i >= 0; i--)
                {
                    var obj = go.transform.GetChild(i).gameObject;
                    if (ExcludedNamesGo.Length != 0)
                    {
                        for (var j = 0;j<ExcludedNamesGo.Length;j++)
                        {                           
                            if(!_lstString.Contains(obj.name))
                                Object.Destroy(obj);
                        }
                    }
                    else
                    {
                        Object.Destroy(obj);                       
                    }
                }
            }
            Finish();
        }

    }
}
