/*
 * Instantiates newObjectCount copies of a prefab at the chosen position and rotation, falling back
 * to the prefab's own transform when those inputs are None. Each copy can then be renamed,
 * parented, given a local position or rotation, and is tagged. storeObject ends up holding the
 * last copy made. After the loop it can unload unused assets, and it calls Finish unless
 * DontUseFinish is set.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.GameObject)]
    [Tooltip("Creates a Game Object, usually from a Prefab.")]
    public class RZ_CreateObject : FsmStateAction
    {
        [RequiredField]
        [Tooltip("GameObject to create. Usually a Prefab.")]
        public FsmGameObject gameObject;


        [UIHint(UIHint.Tag)]
        public FsmString tag;

        [Tooltip(
            "Position. If a Spawn Point is defined, this is used as a local offset from the Spawn Point position.")]
        public FsmVector3 position;

        [Tooltip("Rotation. NOTE: Overrides the rotation of the Spawn Point.")]
        public FsmVector3 rotation;

        [UIHint(UIHint.Variable)]
        [Tooltip("Optionally store the created object.")]
        public FsmGameObject storeObject;

        [Tooltip("Optionally parent object for the created object.")]
        public FsmOwnerDefault parentObject;

        [Tooltip("Set the local position to 0,0,0 after parenting.")]
        public FsmBool resetLocalPosition;
        [Tooltip("Set the local position to 0,0,0 after parenting.")]
        public FsmBool resetLocalRotation;

        [Tooltip("Optionally new game object get name of source game object.")]
        public FsmBool getSourceObjectName;

        public FsmBool LocalPosition;

        public FsmBool getSourceObjectRotation;
        public FsmBool useUnloadAssets;
        public FsmInt newObjectCount;

        /// <summary>
        /// This is a plain bool, not an FsmBool. When it is true the action does not finish itself
        /// after OnEnter.
        /// </summary>
        public bool DontUseFinish = false;

        public override void Reset()
        {
            gameObject = null;
            // Reset makes position and rotation None, so the prefab's own values are used unless
            // the designer sets them.
            position = new FsmVector3 {UseVariable = true};
            rotation = new FsmVector3 {UseVariable = true};
            storeObject = null;
            getSourceObjectName = false;
            newObjectCount = 1;
        }

        public override void OnEnter()
        {
            var prefab = gameObject.Value;
            if (prefab != null)
            {
                var spawnPosition = prefab.transform.position;
                var eulerAngles = prefab.transform.eulerAngles;

                if (position != null && !position.IsNone)
                {
                    spawnPosition = position.Value;
                }

                if (rotation != null && !rotation.IsNone)
                {
                    eulerAngles = rotation.Value;
                }


                // A count of zero or less creates nothing, but the asset unload and Finish below
                // still run.
                for (var i = 0; i < newObjectCount.Value; i++)
                {
                    var obj = Object.Instantiate(prefab, spawnPosition,
                        Quaternion.Euler(!getSourceObjectRotation.Value ? eulerAngles : prefab.transform.eulerAngles));

                    if (getSourceObjectName.Value)
                    {
                        // Replaces the name Unity gives a clone with the prefab's plain name.
                        obj.name = prefab.name;
                    }


                    if (parentObject != null && !parentObject.GameObject.IsNone)
                    {
                        // Setting transform.parent keeps the world position, so only the local
                        // steps below move the copy relative to its parent.
                        obj.transform.parent = Fsm.GetOwnerDefaultTarget(parentObject).transform;
                    }

                    storeObject.Value = obj;
                    
                    // Order matters here. LocalPosition applies the position input as a local
                    // offset, and resetLocalPosition, if set, then overwrites it with zero.
                    if(LocalPosition.Value)
                        obj.transform.localPosition = position.Value;

                    if (resetLocalPosition.Value)
                        obj.transform.localPosition = Vector3.zero;

                    if (resetLocalRotation.Value)
                        obj.transform.localEulerAngles = Vector3.zero;

                    // An empty or None tag falls back to the prefab's tag.
                    if (!tag.IsNone && !string.IsNullOrEmpty(tag.Value))
                    {
                        obj.tag = tag.Value;
                    }
                    else
                    {
                        obj.tag = prefab.tag;
                    }
                }
            }

            if (useUnloadAssets.Value)
                Resources.UnloadUnusedAssets();

            if (!DontUseFinish)
                Finish();
        }
    }
}
