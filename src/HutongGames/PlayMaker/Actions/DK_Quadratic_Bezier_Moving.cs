/*
 * Moves the owner object along a quadratic Bézier curve to a target point at a steady speed and
 * finishes on arrival. On entry it sets a control point above the midpoint, samples the curve at
 * eleven points and totals the chord lengths. Each update steps toward the next sample with
 * Vector3.MoveTowards and advances once within one unit of it. At the end it snaps the object to
 * the last sample, sends FinishEvent and finishes. The class also holds two squash-and-stretch
 * routines that drive localScale through the shared jumping and grounded flags.
 */
using UnityEngine;
using System.Collections;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("FF3_Custom")]
	public class DK_Quadratic_Bezier_Moving : FsmStateAction
	{
		public FsmOwnerDefault gameObject;

        public FsmVector3 TargetPosition;

        public FsmFloat Heigh;

        public FsmFloat Speed;

        public FsmEvent FinishEvent;

        public FsmBool ImitateJump;

        private Vector3 P;
		private Vector3 p1;
		private Vector3 p2;
		private Vector3 p3;
        private GameObject go;
		/// <summary>
		/// Replaced by an 11-point array on every entry.
		/// </summary>
		private Vector3[] Positions = new Vector3[101];
		private float startTime;
		private float journeyLength;
		private float t;
        private float h;
        private float heigh;
        private float speed;
		private float curveLenght;
		private int _currentPointIndex;
        private bool grounded = false;
        private bool jumping = false;
        bool scaleRestored = false;

        /// <summary>
        /// Resets all per-run state, so the action can be entered again with a fresh path.
        /// </summary>
        public override void OnEnter()
		{
            scaleRestored = false;
            grounded = false; 
            jumping = true;
            _currentPointIndex = 0;   
            curveLenght = 0;
            speed = Speed.Value;
            heigh = Heigh.Value;
            // Take info about gameobject position
            go = Fsm.GetOwnerDefaultTarget(gameObject);
            // p1 is the start, p3 the target and p2 the control point.
            p1 = go.transform.position;

            // Take target position
            p3 = TargetPosition.Value;
            p3 = new Vector3(p3.x, p3.y, p3.z);
            // middle point correctoios
            float newX = (p1.x + p3.x) / 2;
            float newY = (p1.y + p3.y) / 2;
            float newZ = (p1.z + p3.z) / 2;
            // ** Heigh Correction + a little bit to stop hit ground collider
            p2 = new Vector3(newX, p3.y + heigh, newZ);

            // The control point rises heigh above whichever endpoint is higher. From y 2 to y 0
            // with Heigh 3, p2.y is 5, and x and z are midway.
            if (p1.y > p3.y)
            {
                p2 = new Vector3(newX, p1.y + heigh, newZ);
            }

            // Raw calculation
            t = 0;
            P = go.transform.position;
            startTime = Time.time;
            // Eleven samples at t = 0, 0.1, … up to about 1. t is accumulated in float steps, so
            // the last sample lies at p3 or within rounding of it.
            Positions = new Vector3[ 11 ];

            for ( int i = 0; i <= 10; i++ )
			{
				// (1−t)²·p1 + 2(1−t)t·p2 + t²·p3. For example, t 0.5 weighs p1 by 0.25, p2 by 0.5
				// and p3 by 0.25.
				P = Mathf.Pow( 1 - t, 2 ) * p1 + 2 * (1 - t) * t * p2 + Mathf.Pow( t, 2 ) * p3;
				Positions[ i ] = P;
				t += 0.1f;
                if ( i > 0)
				{
					// Sums the chord lengths as an approximation of the arc length. As in the JUMP
					// version, the move runs by speed alone and does not time itself by it.
					curveLenght += Vector3.Distance( Positions[ i ], Positions[ i - 1 ] );
				}
			}

			journeyLength = curveLenght;
			_currentPointIndex = 0;
		}


        public void MoveBezier()
		{          
            // Travels speed units per second toward the next point, so the whole curve is run at
            // an even pace.
            float distCovered = Time.deltaTime * speed;

            // Always targets sample index + 1. The index runs 0 to 9 while moving, so the lookup
            // stays within the 11 entries.
            go.transform.position = Vector3.MoveTowards(go.transform.position, Positions[_currentPointIndex + 1], distCovered);
            
          float distanc =(go.transform.position - Positions[_currentPointIndex + 1]).magnitude;
           
            // Advancing within one unit, rather than on exact arrival, turns the object toward the
            // following sample before it reaches the current one. Each advance still takes one
            // frame.
            if (distanc< 1)
            {
                _currentPointIndex++;
                // Once the index reaches 10 there is no sample ahead. Snapping puts the object
                // exactly on the end point despite the one-unit cut-off.
                if (_currentPointIndex > Positions.Length-2)
                {
                   go.transform.position = Positions[Positions.Length - 1];
                    if (FinishEvent != null)
                    {
                        Fsm.Event(FinishEvent);
                    }
                    Finish();
                }
            }
		}

        /// <summary>
        /// Per frame, after each yield, runs the same scale cycle as TransformJump. It stretches to
        /// x 0.8, y 1.21 at speed per second, then squashes toward x 1.21, y 0.8, then eases back
        /// to 1, 1 at 0.9 per second.
        /// </summary>
        IEnumerator TestCoroutine()
        {
            while (true)
            {

                yield return null;
                // Mathf.MoveTowards returns the target exactly once it is within reach, so these
                // equality tests do become true.
                if (go.transform.localScale.x == 1.21f)
                {
                    grounded = true;
                }

                if (jumping)
                {
                    go.transform.localScale = new Vector3(Mathf.MoveTowards(go.transform.localScale.x, 0.8f, Time.deltaTime * speed),
                                                Mathf.MoveTowards(go.transform.localScale.y, 1.21f, Time.deltaTime * speed),
                                                go.transform.localScale.z);
                    if (go.transform.localScale.y == 1.21f)
                    {
                        jumping = false;
                    }
                }
                else if (grounded)
                {
                    go.transform.localScale = new Vector3(Mathf.MoveTowards(go.transform.localScale.x, 1f, Time.deltaTime * 0.9f),
                                               Mathf.MoveTowards(go.transform.localScale.y, 1f, Time.deltaTime * 0.9f),
                                               go.transform.localScale.z);

                    if(go.transform.localScale.x == 1f)
                    {
                        scaleRestored = true;
                    }
                }

                else
                {
                    go.transform.localScale = new Vector3(Mathf.MoveTowards(go.transform.localScale.x, 1.21f, Time.deltaTime * 0.9f),
                                                Mathf.MoveTowards(go.transform.localScale.y, 0.8f, Time.deltaTime * 0.9f),
                                                go.transform.localScale.z);
                }
            
                }
            }
        

        /// <summary>
        /// Phase order: jumping stretches until y reaches 1.21. The else branch then squashes until
        /// x reaches 1.21, which the next call reads as grounded. grounded eases back to 1, 1 and
        /// sets scaleRestored. grounded is tested before this call changes the scale, so each
        /// switch shows one call later.
        /// </summary>
        public void TransformJump()
        {
            if (go.transform.localScale.x == 1.21f)
            {
                grounded = true;
            }

            if (jumping)
            {
                go.transform.localScale = new Vector3(Mathf.MoveTowards(go.transform.localScale.x, 0.8f, Time.deltaTime * speed),
                                            Mathf.MoveTowards(go.transform.localScale.y, 1.21f, Time.deltaTime * speed),
                                            go.transform.localScale.z);
                if (go.transform.localScale.y == 1.21f)
                {
                    jumping = false;
                }
            }
            else if (grounded)
            {
                go.transform.localScale = new Vector3(Mathf.MoveTowards(go.transform.localScale.x, 1f, Time.deltaTime * 0.9f),
                                           Mathf.MoveTowards(go.transform.localScale.y, 1f, Time.deltaTime * 0.9f),
                                           go.transform.localScale.z);

                if (go.transform.localScale.x == 1f)
                {
                    scaleRestored = true;
                }
            }

            else
            {
                go.transform.localScale = new Vector3(Mathf.MoveTowards(go.transform.localScale.x, 1.21f, Time.deltaTime * 0.9f),
                                            Mathf.MoveTowards(go.transform.localScale.y, 0.8f, Time.deltaTime * 0.9f),
                                            go.transform.localScale.z);
            }
        }

        /// <summary>
        /// One movement step per frame until MoveBezier calls Finish.
        /// </summary>
        public override void OnUpdate()
        {
            MoveBezier();
        }

    }

}
