/*
 * Picks a random child of the owner whose x position lies inside the horizontal view of the main
 * orthographic camera, avoiding recent picks. It stores that child's "MASK" first child in
 * gameObject and the name of one of its animation states in name. Past picks stay in randIndexes
 * across entries, because the list is a field of the action.
 */
using UnityEngine;
using System.Collections.Generic;

namespace HutongGames.PlayMaker.Actions
{
    public class RZ_START_GetRandomAnim : FsmStateAction
    {
        public FsmGameObject gameObject;
        Animation anim;
        public FsmString name;
        int randIndex;

        List<int> randIndexes = new List<int>();

        public override void OnEnter()
        {
            try
            {
                // The visible half-width is orthographicSize * aspect. For example, camera x 0,
                // size 5 and aspect 1.5 give edges -7.5 and 7.5, and the checks below are strict,
                // so a child exactly on an edge is rejected.
                float leftEdge = Camera.main.transform.position.x - (Camera.main.orthographicSize * Camera.main.aspect);
                float rightEdge = Camera.main.transform.position.x + (Camera.main.orthographicSize * Camera.main.aspect);

                // After 2000 draws the last one is taken, allowed or not, as there may be none.
                int tries = 0;
                // The history size sets how many earlier picks are excluded: none for 0, the last
                // one for 1, the last two for 2, and the last three for 3 or more.
                switch (randIndexes.Count)
                {
                    case 0:
                        {
                            do
                            {
                                // Random.Range with int bounds excludes the maximum, so with 10
                                // children only indices 0 to 7 are drawn, and the last two
                                // children are never picked.
                                randIndex = UnityEngine.Random.Range(0, Owner.transform.childCount - 2);
                            } while (!(Owner.transform.GetChild(randIndex).transform.position.x > leftEdge
                                && Owner.transform.GetChild(randIndex).transform.position.x < rightEdge) && ++tries < 2000);
                            break;
                        }
                    case 1:
                        {
                            do
                            {
                                randIndex = UnityEngine.Random.Range(0, Owner.transform.childCount - 2);                            
                            } while (!(randIndexes[randIndexes.Count - 1] != randIndex
                                && Owner.transform.GetChild(randIndex).transform.position.x > leftEdge
                                && Owner.transform.GetChild(randIndex).transform.position.x < rightEdge) && ++tries < 2000);
                            break;
                        }
                    case 2:
                        {
                            do
                            {
                                randIndex = UnityEngine.Random.Range(0, Owner.transform.childCount - 2);
                            } while (!(randIndexes[randIndexes.Count - 1] != randIndex
                                && randIndexes[randIndexes.Count - 2] != randIndex                                
                                && Owner.transform.GetChild(randIndex).transform.position.x > leftEdge
                                && Owner.transform.GetChild(randIndex).transform.position.x < rightEdge) && ++tries < 2000);
                            break;
                        }
                    default:
                        {
                            do
                            {
                                randIndex = UnityEngine.Random.Range(0, Owner.transform.childCount - 2);
                            } while (!(!(randIndexes[randIndexes.Count - 1] == randIndex
                                || randIndexes[randIndexes.Count - 2] == randIndex
                                || randIndexes[randIndexes.Count - 3] == randIndex)

                                && Owner.transform.GetChild(randIndex).transform.position.x > leftEdge
                                && Owner.transform.GetChild(randIndex).transform.position.x < rightEdge) && ++tries < 2000);
                            break;
                        }
                }

                // The list grows by one on every pick and nothing removes entries, but only the
                // last three entries are ever compared.
                randIndexes.Add(randIndex);

                // GetChildByName looks for "MASK" under the picked child, and the result is that
                // object's first child. If either is missing, the exception goes to the catch.
                GameObject child = Owner.transform.GetChild(randIndex).gameObject.GetChildByName("MASK").transform.GetChild(0).gameObject;

                gameObject.Value = child;

                // The assignment inside the condition tests the component through Unity's
                // object-to-bool conversion. When the clip has several states, name ends up
                // holding the last one enumerated, and with none it is left unchanged.
                if (anim = child.GetComponent<Animation>())
                    foreach (AnimationState state in anim)
                        name.Value = state.name;
            }
            catch
            {
                // Any exception, such as no main camera or a missing MASK, ends the action.
                // Outputs assigned before the failure keep their new values.
                Finish();
            }

            Finish();            
        }
    }

}
