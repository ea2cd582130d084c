/*
 * PlayMaker action that reacts to the Escape key, which Unity also raises for the Android back
 * button, by sending Total/SystemCloseForm to a form chosen by scene. In START it closes the first
 * listed object found, otherwise it signals the owner's third FSM. In MAP it acts only when the
 * main camera's first child has no children, closing a listed object or else the global migration
 * object. Every other scene always closes the migration object.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace HutongGames.PlayMaker
{
    public class RN_SystemBackButton : FsmStateAction
    {
        public string[] StartGameObjectNames;
        public string[] MapGameObjectNames;
        /// <summary>
        /// Result of the last CloseFirstFound search; reset on each key press so the fallbacks can
        /// test whether anything was found.
        /// </summary>
        private GameObject go;

        public override void OnUpdate()
        {
            if (!Input.GetKeyUp(KeyCode.Escape))
            {
                return;
            }
            go = null;
            string sceneName = SceneManager.GetActiveScene().name;
            if (sceneName == "START")
            {
                CloseFirstFound(StartGameObjectNames);
                if (!go)
                {
                    // Index 2 requires the owner to hold at least three PlayMakerFSM components.
                    Owner.GetComponents<PlayMakerFSM>()[2].SendEvent("Total/SystemCloseForm");
                }
            }
            else if (sceneName == "MAP")
            {
                if (Camera.main.transform.GetChild(0).childCount == 0)
                {
                    CloseFirstFound(MapGameObjectNames);
                    if (!go)
                    {
                        CloseMigrationObject();
                    }
                }
            }
            else
            {
                CloseMigrationObject();
            }
        }

        private void CloseFirstFound(string[] names)
        {
            // Names are tried in array order, so earlier names take priority; the event goes to
            // the PlayMakerFSM on the object that FindChild("CLOSE") returns.
            for (int i = 0; i < names.Length; i++)
            {
                go = GameObject.Find(names[i]);
                if (go != null)
                {
                    go.FindChild("CLOSE").GetComponent<PlayMakerFSM>().SendEvent("Total/SystemCloseForm");
                    break;
                }
            }
        }

        private void CloseMigrationObject()
        {
            // Target is the first child of the object held in the global Total/MigrationObject
            // variable.
            FsmVariables.GlobalVariables.GetFsmGameObject("Total/MigrationObject").Value.transform.GetChild(0).GetComponent<PlayMakerFSM>().SendEvent("Total/SystemCloseForm");
        }
    }
}
