/*
 * Gives each candidate planet a pile of food items under a nested child of the planet, then
 * finishes the state at once. A count is drawn for each posibleObj entry, kept different from
 * foodCount when foodCount is between 1 and 10, except that up to truePlanetWithFood entries past
 * index 3 get exactly foodCount. Entries whose name matches a planet in activePlanetsGO are
 * skipped. The food type is a foodBuf child whose tag is not in the string mapped from the
 * planet's tag; the switch covers the seven tags that AN_SPA_PlanetCreator assigns. At level 0 the
 * food is cloned, and at other levels ready-made items are moved out of a per-level container.
 */
using UnityEngine;
using System.Collections;
using HutongGames.PlayMaker.Actions;

namespace HutongGames.PlayMaker.Actions
{
    public class AN_SPA_PlanerFoodCreator : FsmStateAction
    {
        [ArrayEditor(VariableType.GameObject)]
        public FsmArray posibleObj;

        [ArrayEditor(VariableType.GameObject)]
        public FsmArray activePlanetsGO;

        public FsmGameObject foodBuf;
        public FsmGameObject windows;
        public FsmGameObject truePlanetContainer;
        public FsmInt level;
        public FsmInt foodCount;
        public FsmInt prevFoodCount;
        public FsmInt truePlanetWithFood;
        public FsmBool destoyChild;

        private GameObject _go;
        private Transform trans;

        private ArrayList foodCountArray;
        private ArrayList truePos;

        private int randomFoodCount;
        private int counter;
        private int indexer;
        private int indexer2;

        public override void OnEnter()
        {
            truePos = new ArrayList();
            foodCountArray = new ArrayList();

            counter = 0;
            indexer = 0;

            for (int i = 0; i<foodBuf.Value.transform.childCount; i++)
            {
                truePos.Add(foodBuf.Value.transform.GetChild(i).position);
            }

            // One count per posibleObj entry, so foodCountArray[i] belongs to
            // posibleObj.Values[i]. The int upper bound of Range is exclusive. With foodCount 4, a
            // coin flip gives 1–3 or 5–10. foodCount 1 gives 2–10, and foodCount 10 gives 1–9.
            for (int j = 0; j < posibleObj.Length; j++)
            {
                if((foodCount.Value)!=1 && (foodCount.Value) != 10)
                {
                    if (Random.Range(0, 100) < 50)
                    {
                        randomFoodCount = Random.Range(1, foodCount.Value);
                    }
                    else
                    {
                        randomFoodCount = Random.Range(foodCount.Value+1, 11);
                    }
                }else if (foodCount.Value == 1)
                {
                    randomFoodCount = Random.Range(2, 11);
                }else
                {
                    randomFoodCount = Random.Range(1,10);
                }
                foodCountArray.Add(randomFoodCount);
            }

            // checker is set when the candidate is already an active planet and is cleared right
            // after, so it only carries the result of one inner scan.
            bool checker = false;


            for (int i = 0; i<posibleObj.Length; i++)
            {
                _go = (GameObject)posibleObj.Values[i];

                for (int j = 0; j < activePlanetsGO.Length; j++)
                {
                    Transform bufTrans = ((GameObject)activePlanetsGO.Values[j]).transform;

                    if (_go.name == bufTrans.name)
                    {
                        checker = true;
                        break;
                    }
                }

                if (checker)
                {
                    checker = false;
                    continue;
                }


                // With destoyChild set, indexes 0–3 are left untouched, and the loop stops once
                // truePlanetWithFood entries have been given the exact count.
                if (destoyChild.Value)
                {                    
                    if(i<=3)
                    {
                        continue;
                    }else if (indexer>= truePlanetWithFood.Value)
                    {
                        break;
                    }

                }


                // indexer counts the entries past index 3 that were given foodCount itself. It
                // rises only for entries that were not skipped as active.
                if (i > 3 && indexer < truePlanetWithFood.Value)
                {
                    foodCountArray[i] = foodCount.Value;
                    indexer++;
                }



                // Food goes under the last child of the planet's first child, so the planet needs
                // a first child that itself has at least one child.
                trans = _go.transform.GetChild(0).GetChild(_go.transform.GetChild(0).childCount-1);
                counter =(int)foodCountArray[i];

               
                string tagger = string.Empty;


                GameObject foodPrefab;
                Transform foodContainer;



                // A foodBuf child is redrawn while its tag occurs inside tagger. Contains tests
                // substrings, so a PINK food is refused for a PUR planet through BLU_PUR_PINK.
                // After 101 redraws, the last pick is kept even if it still matches.
                int indexx = Random.Range(0, foodBuf.Value.transform.childCount);

                int tries = 0;
                switch (_go.tag)
                {
                    case "BLU":
                        tagger = "GRE_BLU";
                        break;
                    case "PUR":
                        tagger = "BLU_PUR_PINK";
                        break;
                    case "YEL":
                        tagger = "YEL";
                        break;
                    case "WHI":
                        tagger = "WHI_YEL";
                        break;
                    case "ORA":
                        tagger = "ORA_PINK_RED_YEL";
                        break;
                    case "GRE":
                        tagger = "GRE";
                        break;
                    case "RED":
                        tagger = "RED_PINK_ORA";
                        break;
                }


                while (tagger.Contains(foodBuf.Value.transform.GetChild(indexx).gameObject.tag))
                {
                    indexx = Random.Range(0, foodBuf.Value.transform.childCount);

                    tries++;

                    if (tries > 100)
                    {
                        break;
                    }
                }

                foodPrefab = foodBuf.Value.transform.GetChild(indexx).gameObject;

                // Unity destroys these old food objects at the end of the frame, not immediately.
                if (destoyChild.Value == true)
                {
                    foreach (Transform child in trans)
                    {
                        GameObject.Destroy(child.gameObject);
                    }
                }

                // Clones the chosen food counter times at the template's world position and
                // rotation. The template is then detached and destroyed, so later planets draw
                // from the foodBuf children that remain.
                if (level.Value == 0)
                {

                    for (int j = 0; j < counter; j++)
                    {
                        GameObject _foodInstantiater = GameObject.Instantiate(foodPrefab, foodPrefab.transform.position, foodPrefab.transform.rotation);
                        _foodInstantiater.transform.parent = trans;
                        

                    }
                    
                    foodPrefab.transform.parent = null;
                    GameObject.Destroy(foodPrefab);

                    
                }
                else
                {
                    // Takes the container at child index level of truePlanetContainer. Each move
                    // reparents the current first child, so GetChild(0) yields the next item, and
                    // the container must hold at least counter children.
                    foodContainer = truePlanetContainer.Value.transform.GetChild(level.Value);

                    for (int j = 0; j < counter; j++)
                    {
                        foodContainer.GetChild(0).parent = trans;
                    }

                    foodContainer.gameObject.SetActive(true);
                }

            }
        



            Finish();
        }

    }
}
