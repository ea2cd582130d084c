/*
 * Destroys components on a list of objects, either on each object alone or down its whole child
 * tree. With LightVersion on, the default, the component names are ignored and recursion is forced
 * on. In that mode a fixed set is removed: BoxCollider, PlayMakerFSM, Animation, SphereCollider,
 * CapsuleCollider and PolygonCollider2D. Otherwise each name in component is looked up by string
 * and destroyed when found, one match per name and object.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("FF2_Tomas")]
    public class RZ_DestroyComponents : FsmStateAction
    {
        [RequiredField]
        [Tooltip("The GameObjects that owns the Components.")]
        public FsmOwnerDefault[] gameObject;

        [Tooltip("The name of the Components to destroy.")]
        [UIHint(UIHint.ScriptComponent)]
        [RequiredField]
        public FsmString[] component;

        public FsmBool Recursive;
        Component aComponent;

        [Tooltip("This parameter off your settings, gets GameObjects that owns the Components and recursive destroy Animation, PM, Collider and Looker")]
        public FsmBool LightVersion=true;
        public override void Reset()
        {
            aComponent = null;
            gameObject = null;
            component = null;
        }

        public override void OnEnter()
        {
            if(LightVersion.Value)
            {
                // This writes into Recursive itself, so it remains true after the action.
                Recursive.Value = true;
            }         
            for(int i = 0; i < gameObject.Length; i++)
            {
                if (!Recursive.Value)
                {
                    // UseOwner targets the FSM's owner, and any other option reads the GameObject
                    // field directly.
                    DoDestroyComponent(gameObject[i].OwnerOption!=OwnerDefaultOption.UseOwner ? gameObject[i].GameObject.Value : Owner);
                }
                else
                {
                    RecursiveDoDestroyComponent(gameObject[i].OwnerOption != OwnerDefaultOption.UseOwner ? gameObject[i].GameObject.Value : Owner);
                }               
            }
            Finish();
        }

        public void RecursiveDoDestroyComponent(GameObject gameObj)
        {
            // Children are reached both by the loop and by the recursive call. Destroy is deferred
            // to the end of the frame, so the tree does not change while it is walked.
            DoDestroyComponent(gameObj);

            for (int i = 0; i < gameObj.transform.childCount; i++)
            {
                DoDestroyComponent(gameObj.transform.GetChild(i).gameObject);
                RecursiveDoDestroyComponent(gameObj.transform.GetChild(i).gameObject);
            }
        }

        void DoDestroyComponent(GameObject go)
        {
            if (LightVersion.Value)
            {
                aComponent = go.GetComponent<BoxCollider>();
                if (aComponent != null) { Object.Destroy(aComponent); }
                aComponent = go.GetComponent<PlayMakerFSM>();
                if (aComponent != null) { Object.Destroy(aComponent); }
                aComponent = go.GetComponent<Animation>();
                if (aComponent != null) { Object.Destroy(aComponent); }
                aComponent = go.GetComponent<SphereCollider>();
                if (aComponent != null) { Object.Destroy(aComponent); }
                aComponent = go.GetComponent<CapsuleCollider>();
                if (aComponent != null) { Object.Destroy(aComponent); }
                aComponent = go.GetComponent<PolygonCollider2D>();
                if (aComponent != null) { Object.Destroy(aComponent); }
            }
            else
            {
                for (int i = 0; i < component.Length; i++)
                {
                    // The lookup works for any component type name, and a name with no match
                    // returns null and is skipped.
                    aComponent = go.GetComponent(component[i].Value);
                    if (aComponent != null) { Object.Destroy(aComponent); }
                }
            }            
        }
    }
}
