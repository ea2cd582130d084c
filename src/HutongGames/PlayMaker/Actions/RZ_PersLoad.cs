/*
 * Picks NamesCount random children of the names parent and, for each, loads a prefab from
 * Resources named after that child. It copies the prefab's tag, head mesh and material, and copies
 * of its head parts and optional body into the child's matching objects. It then moves the child
 * under the game-objects parent. The private fields are scratch state shared by DoGetRandomChild
 * and FillPers during one pick.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions {

    public class RZ_PersLoad : FsmStateAction {

        public FsmOwnerDefault NamesParent;
        public FsmInt NamesCount;

        public FsmOwnerDefault GameObjectsParent;
        public FsmBool isHeadOnly;

        GameObject GOLOVA;
        GameObject GOLOVA_clone;

        GameObject cloneGameObject;

        GameObject _namesParent;
        GameObject _gameObjectsParent;

        GameObject BODY_CONTROL;
        GameObject HEAD;
        Transform persAnim;

        Material mat;
        Mesh mesh;
        MeshRenderer mr;
        MeshFilter mf;

        public override void OnEnter ()
        {
            // A count of zero or less loads nothing and finishes at once.
            if(NamesCount.Value <= 0)
            {
                Debug.Log("Empty parent");
                Finish();
                return;
            }

            _namesParent = Fsm.GetOwnerDefaultTarget(NamesParent);
            _gameObjectsParent = Fsm.GetOwnerDefaultTarget(GameObjectsParent);

            if(_namesParent == null || _gameObjectsParent == null)
            {
                Finish();
                return;
            }

            // Each pick moves one child out of this parent, so at least NamesCount children are
            // needed; with fewer, nothing is loaded.
            if(_namesParent.transform.childCount < NamesCount.Value)
            {
                Finish();
                return;
            }

            for(int i = 0; i < NamesCount.Value; i++)
            {
                DoGetRandomChild();
            }

            Finish();
        }

        /// <summary>
        /// from is the loaded prefab and to is the scene child. The prefab's first child is
        /// searched for GOLOVA, BODY_CONTROL and HEAD, while GOLOVA, PERS and HEAD are looked up
        /// directly on to. The target GOLOVA gets a new MeshRenderer and MeshFilter carrying the
        /// prefab head's shared material and mesh.
        /// </summary>
        void FillPers(GameObject from, GameObject to)
        {
            persAnim = from.transform.GetChild(0);
            GOLOVA = persAnim.gameObject.FindChild("GOLOVA").gameObject;
            GOLOVA_clone = to.FindChild("GOLOVA").gameObject;

            mat = GOLOVA.GetComponent<MeshRenderer>().sharedMaterial;
            mesh = GOLOVA.GetComponent<MeshFilter>().sharedMesh;
            mr = GOLOVA_clone.AddComponent<MeshRenderer>();
            mf = GOLOVA_clone.AddComponent<MeshFilter>();

            mr.material = mat;
            mf.mesh = mesh;
            
            //clone topOnHead with clone topOnHead
            for(int i = 0; i < GOLOVA.transform.childCount; i++)
            {
                // Copies are parented under the target GOLOVA; CloneSetting then restores the
                // source's name, since Instantiate adds a (Clone) suffix, and its local transform.
                cloneGameObject = UnityEngine.Object.Instantiate(GOLOVA.transform.GetChild(i).gameObject, GOLOVA_clone.transform);
                CloneSetting(GOLOVA.transform.GetChild(i).gameObject, cloneGameObject);
            }

            cloneGameObject = null;
            
            // BODY_CONTROL is copied under the target's PERS only when isHeadOnly is false.
            if(!isHeadOnly.Value)
            {
                //clone body clone
                BODY_CONTROL = persAnim.gameObject.FindChild("BODY_CONTROL");
                GameObject __BODY_CONTROL = UnityEngine.Object.Instantiate(BODY_CONTROL, to.FindChild("PERS").transform);

                CloneSetting(BODY_CONTROL, __BODY_CONTROL);
            }

            //clone head with parts
            HEAD = persAnim.gameObject.FindChild("HEAD");
            // This is the prefab's tag, which DoGetRandomChild has already given to the scene
            // child as well.
            to.FindChild("HEAD").transform.tag = from.tag;
            // Starts at index 1, so the prefab HEAD's first child is not copied; with 4 children,
            // indices 1 to 3 are copied.
            for(int i = 1; i < HEAD.transform.childCount; i++)
            {
                cloneGameObject = UnityEngine.Object.Instantiate(HEAD.transform.GetChild(i).gameObject, to.FindChild("HEAD").transform);
                CloneSetting(HEAD.transform.GetChild(i).gameObject, cloneGameObject);
            }

            cloneGameObject = null;
        }

        /// <summary>
        /// Gives the copy the source's name, local scale, position and rotation, so it sits under
        /// its new parent as the source sat under its own.
        /// </summary>
        void CloneSetting(GameObject from, GameObject to)
        {
			to.name = from.name;
			to.transform.localScale = from.transform.localScale;
			to.transform.localPosition = from.transform.localPosition;
			to.transform.localRotation = from.transform.localRotation;
        }

        void DoGetRandomChild()
        {
            int childCount = _namesParent.transform.childCount;
            // The integer Random.Range excludes its maximum, so with 5 children rndId is 0 to 4.
            int rndId = Random.Range(0, childCount);

            GameObject tmpNameClone = _namesParent.transform.GetChild(rndId).gameObject;
            // A child named X loads Prefabs/_ANIMALS/X.
            GameObject newGameObject = Resources.Load(string.Format("Prefabs/_ANIMALS/{0}", tmpNameClone.name)) as GameObject;
            tmpNameClone.tag = newGameObject.tag;

            FillPers(newGameObject, tmpNameClone);
            
            // Reparenting removes the child from the names parent, so the next call picks among
            // the rest and no child is chosen twice.
            tmpNameClone.transform.parent = _gameObjectsParent.transform;
        }
    }
}
