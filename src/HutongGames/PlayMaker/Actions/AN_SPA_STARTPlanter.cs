/*
 * Scatters the first planetCount objects of posiblePlanet at random points around the origin and
 * records them in activePlanets. It tries to keep each one more than minDistance from every other
 * object in the list. Each spot is a random whole-degree direction scaled by distance times a
 * factor from 0.1 to 1.5, with y divided by the camera's aspect. posiblePlanet must hold at least
 * planetCount objects.
 */
using UnityEngine;
using System.Collections;
using HutongGames.PlayMaker.Actions;

namespace HutongGames.PlayMaker.Actions
{
    public class AN_SPA_STARTPlanter : FsmStateAction
    {
        [ArrayEditor(VariableType.GameObject)]
        public FsmArray posiblePlanet;

        [ArrayEditor(VariableType.GameObject)]
        public FsmArray activePlanets;

        public FsmInt planetCount;

        public FsmFloat minDistance;

        public FsmFloat distance;

        public FsmFloat zPos;

        private ArrayList planets;


        private Vector3 position;

        private Transform bufTrans;


        public override void OnEnter()
        {


            bool check = false;

            GameObject buf = null;

            planets = new ArrayList();

            // Two slots beyond planetCount are reserved, and this action fills only the first
            // planetCount.
            activePlanets.Resize(planetCount.Value + 2);


            for (int i = 0; i < posiblePlanet.Length; i++)
            {
                buf = (GameObject)posiblePlanet.Values[i];

                planets.Add(buf.transform);
            }



            for (int i = 0; i < planetCount.Value; i++)
            {
                int checkCounter = 0;
                check = false;

                while (!check)
                {


                    checkCounter++;


                    // Example: direction (1, 0) with distance 4 and factor 0.5 gives (2, 0). On a
                    // 16:9 camera, y values are divided by about 1.78.
                    position = RotateV2(Vector2.up, Random.Range(0, 360)) * distance.Value * Random.Range(0.1f, 1.5f);
                    position.y /= Camera.main.aspect;
                    position.z = zPos.Value;

                    check = distanceChecker(i, planets);

                    // After 2001 failed draws, the last candidate is used even if it is too close.
                    if (checkCounter > 2000)
                    {
                        break;
                    }
                }

                bufTrans = (Transform)planets[i];

                activePlanets.Values[i] = bufTrans.gameObject;

                bufTrans.position = position;

            }





        }




        /// <summary>
        /// Rotates p clockwise by angle degrees; for example, (0, 1) at 90 becomes (1, 0).
        /// </summary>
        public Vector2 RotateV2(Vector2 p, float angle)
        {
            float s = Mathf.Sin(angle * Mathf.PI / 180);
            float c = Mathf.Cos(angle * Mathf.PI / 180);

            return new Vector2(p.x * c + p.y * s, -p.x * s + p.y * c);

        }
      

        /// <summary>
        /// Tests the shared position field against the current position of every other object,
        /// including ones not yet placed. Returns true only when all Count − 1 others are farther
        /// than minDistance. Overwrites bufTrans, which OnEnter sets again afterwards.
        /// </summary>
        private bool distanceChecker(int i, ArrayList planets)
        {
            int counter = 0;
            for (int j = 0; j < planets.Count; j++)
            {

                if (j == i)
                {
                    continue;
                }

                bufTrans = (Transform)planets[j];

                if (Vector3.Distance(bufTrans.position, position) > minDistance.Value)
                {
                    counter++;
                }
            }

            if (counter == planets.Count - 1)
            {
                return true;
            }

            return false;
        }


    }
}
