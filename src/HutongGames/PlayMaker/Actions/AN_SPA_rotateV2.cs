/*
 * Picks a random whole-degree direction, then either moves the owner there or, when setPos is set,
 * writes the point to nextPos without moving anything. The unit direction is scaled by distance.
 * With chechAspect, it is instead scaled by the orthographic camera's half-width and half-height
 * times multyPl, which gives an ellipse shaped like the view. The state finishes at once.
 */
using UnityEngine;
using HutongGames.PlayMaker.Actions;

namespace HutongGames.PlayMaker.Actions
{
    public class AN_SPA_rotateV2 : FsmStateAction
    {
        public FsmOwnerDefault owner;

        public FsmFloat distance;

        public FsmVector3 nextPos;

        public FsmBool setPos;

        public FsmBool chechAspect;

        public FsmFloat multyPl;

        private GameObject _go;


        public Vector2 RotateV2(Vector2 p, float angle)
        {
            float s = Mathf.Sin(angle * Mathf.PI / 180);
            float c = Mathf.Cos(angle * Mathf.PI / 180);

            return new Vector2(p.x * c + p.y * s, -p.x * s + p.y * c);

        }

       

        public override void OnEnter()
        {
            // The Vector2 converts to a Vector3 with z 0, so a moved owner ends up at world z 0.
            Vector3 _resultingPos = RotateV2(Vector2.up, Random.Range(0, 360));

            _go = Fsm.GetOwnerDefaultTarget(owner);



            if (!setPos.Value)
            {

                // Example: orthographicSize 5, aspect 1.6 and multyPl 0.9 turn direction (1, 0)
                // into x 7.2, and direction (0, 1) into y 4.5.
                if (chechAspect.Value)
                {
                    _resultingPos.x = _resultingPos.x * Camera.main.orthographicSize * Camera.main.aspect * multyPl.Value; 
                    _resultingPos.y = _resultingPos.y * Camera.main.orthographicSize * multyPl.Value;
                    _go.transform.position = _resultingPos ;
                }
                else
                {
                    _go.transform.position = _resultingPos * distance.Value;
                }
                   
               

            }else
            {
                if (chechAspect.Value)
                {
                    _resultingPos.x = _resultingPos.x * Camera.main.orthographicSize * Camera.main.aspect * multyPl.Value;
                    _resultingPos.y = _resultingPos.y * Camera.main.orthographicSize * multyPl.Value;
                    nextPos.Value = _resultingPos;
                }
                else
                {
                    nextPos.Value = _resultingPos * distance.Value;
                }
                
            }

            Finish();
        }



    }
}
