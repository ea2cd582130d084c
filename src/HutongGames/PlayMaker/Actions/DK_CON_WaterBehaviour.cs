/*
 * Moves a target object back and forth between two randomly chosen heights in local space, tilting
 * it toward a set angle on each trip, while the state is active. OnEnter picks the two swim
 * points, which share the object's current x and z, with y drawn from a positive range for the
 * first and a negative range for the second; it also sets the starting direction and rotation.
 * OnUpdate starts a MoveCoroutine whenever none is running, alternating targets through movePoint,
 * and the coroutine clears isMoving when it arrives. OnExit stops the running coroutine.
 */
using System;
using System.Collections;
using UnityEngine;
using DG.Tweening;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("FF3_Dev")]
    public class DK_CON_WaterBehaviour : FsmStateAction
    {
        public FsmOwnerDefault gameObject;
        public FsmFloat speed;
        public FsmBool dropped;

        private GameObject go;
        private float maxRotation;
        private Vector3 _startPoint;
        private int movePoint;
        /// <summary>
        /// isMoving guards OnUpdate so that only one MoveCoroutine runs at a time; OnEnter resets
        /// it because stopping a coroutine in OnExit leaves it set.
        /// </summary>
        private bool isMoving = false;
        private Vector3 _swimPoint_1;
        private Vector3 _swimPoint_2;
        private int SwapRotation;
        private Quaternion _destRotation;
        private Coroutine movingCoroutine;
        private float _rotationZ;

        public override void OnEnter()
        {
            isMoving = false;
            go = Fsm.GetOwnerDefaultTarget(gameObject);
            _swimPoint_1 = go.transform.localPosition;
            _swimPoint_2 = go.transform.localPosition;
            float a = UnityEngine.Random.Range(50f, 100f);
            _swimPoint_1.y = a;
            a = UnityEngine.Random.Range(-50f, -100f);
            _swimPoint_2.y = a;


            if (!dropped.Value)
            {
                movePoint = UnityEngine.Random.Range(0, 1);
            }
            else
            {
                // A dropped object always heads first for _swimPoint_2, and that first trip levels
                // its rotation to zero and clears dropped.
                movePoint = 1;
            }

            SwapRotation = UnityEngine.Random.Range(0, 1);
            
                        if (SwapRotation == 0)
                        {
                            _destRotation = Quaternion.Euler(new Vector3(0, 0, UnityEngine.Random.Range(-1, -1)));
                        }
                        else
                        {
                            _destRotation = Quaternion.Euler(new Vector3(0, 0, UnityEngine.Random.Range(1, 1)));
                        }

            go.transform.localRotation = _destRotation;
            _rotationZ = UnityEngine.Random.Range(15, 8);
        }

        public override void OnExit()
        {

            if (movingCoroutine != null)
            {
                StopCoroutine(movingCoroutine);
            }


        }


        private IEnumerator MoveCoroutine(Vector3 _startPoint, Vector3 _destinationPoint, float _speed,
            Quaternion _newRotation)
        {
            if (dropped.Value)
            {
                dropped.Value = false;
                _newRotation = Quaternion.Euler(new Vector3(0, 0, 0));
                
            }
                
                isMoving = true;
                // The per-frame step is fixed once from the deltaTime at the start; speed divided
                // by distance is the fraction of the path covered per second. Example: speed 50
                // over a 100-unit path with deltaTime 0.02 gives a step of 0.01, so the trip takes
                // about 100 frames.
                float step = _speed / (_startPoint - _destinationPoint).magnitude * Time.deltaTime;
                float t = 0f;

                Quaternion _startRotation = go.transform.localRotation;

                while (t <= 1.0)
                {
                    t += step;
                    
                    // Vector3.Slerp interpolates both direction and length from the parent's
                    // origin, so the path is an arc rather than a straight line; Slerp clamps t,
                    // so an overshoot past 1 on the last step is harmless.
                    go.transform.localPosition = Vector3.Slerp(_startPoint, _destinationPoint, t);
                    go.transform.localRotation = Quaternion.Slerp(_startRotation, _newRotation, t);
                    yield return null;
                }

                // Snapping to the destination removes any leftover from the stepped interpolation
                // before clearing isMoving lets OnUpdate start the next trip.
                go.transform.localPosition = _destinationPoint;
                isMoving = false;
            
        }
        

        public override void OnUpdate()
        {
            if (!isMoving)
            {
                if (movePoint == 0)
                {
                   
                    
                    // The sign of the quaternion's z component decides the tilt: when it is zero
                    // or positive the target angle is -_rotationZ, otherwise +_rotationZ, so each
                    // trip swings the tilt to the opposite side.
                    if (go.transform.localRotation.z >= 0)
                    {
                        movingCoroutine = StartCoroutine(MoveCoroutine(go.transform.localPosition, _swimPoint_1, speed.Value,
                        Quaternion.Euler(new Vector3(0, 0, _rotationZ * -1))));
                    }
                    else
                    {
                        movingCoroutine = StartCoroutine(MoveCoroutine(go.transform.localPosition, _swimPoint_1, speed.Value,
                        Quaternion.Euler(new Vector3(0, 0, _rotationZ))));
                    }
                    // movePoint flips right after the coroutine starts, so the next idle update
                    // heads for the other swim point.
                    movePoint = 1;


                }
                else
                {



                    if (go.transform.localRotation.z >= 0)
                    {
                        movingCoroutine = StartCoroutine(MoveCoroutine(go.transform.localPosition, _swimPoint_2, speed.Value,
                        Quaternion.Euler(new Vector3(0, 0, _rotationZ * -1))));
                    }
                    else
                    {
                        movingCoroutine = StartCoroutine(MoveCoroutine(go.transform.localPosition, _swimPoint_2, speed.Value,
                        Quaternion.Euler(new Vector3(0, 0, _rotationZ))));

                    }
                    movePoint = 0;

                }
            }

        }
    }
}
