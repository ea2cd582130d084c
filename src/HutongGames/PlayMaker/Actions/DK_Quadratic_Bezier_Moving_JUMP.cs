/*
 * Moves the owner object along a quadratic Bézier curve sampled at eleven points, and can also
 * play a squash-and-stretch on its localScale. Each update steps toward the next sample and
 * advances once within one unit of it. One sample before the end, it sends JumpOnGroundEvent once
 * to JumpEventTarget. On arrival it snaps to the last sample and either finishes at once or, with
 * ImitateJump, switches the scale cycle to its landing phase and lets TransformJump finish when
 * the scale is back at 1. The flags shared by MoveBezier and TransformJump are reset on every
 * entry.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("FF3_Custom")]
	public class DK_Quadratic_Bezier_Moving_JUMP : FsmStateAction
	{
        public FsmOwnerDefault gameObject;

        public FsmVector3 TargetPosition;

        public FsmFloat Heigh;

        public FsmFloat Speed;

        public FsmBool ImitateJump;

        [Tooltip("Where to send the event.")]
        public FsmEventTarget JumpEventTarget;

        [Tooltip("The event to send. NOTE: Events must be marked Global to send between FSMs.")]
        public FsmEvent JumpOnGroundEvent;

        public FsmEvent FinishEvent;
  

        private Vector3 P;
		private Vector3 p1;
		private Vector3 p2;
		private Vector3 p3;
        private GameObject go;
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
        private bool groundChecked = false;
        private bool groundEventSended = false;

        /// <summary>
        /// Clears both event fields; the ground event fires only when both are set again.
        /// </summary>
        public override void Reset()
        {
            JumpOnGroundEvent = null;
            JumpEventTarget = null;
        }

        public override void OnEnter()
		{
            groundChecked = false; 
            groundEventSended = false;
            grounded = false; 
            // jumping starts true, so with ImitateJump the object holds its stretched shape for
            // the whole flight.
            jumping = true;
            _currentPointIndex = 0;   
            curveLenght = 0;
            speed = Speed.Value;
            heigh = Heigh.Value;
            // Take info about gameobject position
            go = Fsm.GetOwnerDefaultTarget(gameObject);
            p1 = go.transform.position;

            p3 = TargetPosition.Value;
            // middle point correctoios
            float newX = (p1.x + p3.x) / 2;
            float newY = (p1.y + p3.y) / 2;
            float newZ = (p1.z + p3.z) / 2;
            // ** Heigh Correction + a little bit to stop hit ground collider
            p2 = new Vector3(newX, p3.y + heigh, newZ);

            // The control point sits heigh above the higher endpoint, midway in x and z.
            if (p1.y > p3.y)
            {
                p2 = new Vector3(newX, p1.y + heigh, newZ);
            }

            // Raw calculation
            t = 0;
            P = go.transform.position;
            startTime = Time.time;
            // Eleven samples at t steps of 0.1f, whose chord lengths are summed as the path
            // length.
            Positions = new Vector3[ 11 ];

            for ( int i = 0; i <= 10; i++ )
			{
				P = Mathf.Pow( 1 - t, 2 ) * p1 + 2 * (1 - t) * t * p2 + Mathf.Pow( t, 2 ) * p3;
				Positions[ i ] = P;
				t += 0.1f;
                if ( i > 0)
				{
					curveLenght += Vector3.Distance( Positions[ i ], Positions[ i - 1 ] );
				}
			}

			journeyLength = curveLenght;
			_currentPointIndex = 0;
		}


        public void MoveBezier()
		{          
			float distCovered = Time.deltaTime * speed;

            // The scale step runs before the move in every frame, including after arrival, which
            // is how TransformJump can finish the action.
            if (ImitateJump.Value)
            {
                TransformJump();
            }

            // Indices 0 to 9 still have a sample ahead; index 10 means arrival.
            if (_currentPointIndex <= Positions.Length - 2 )
            {
                go.transform.position = Vector3.MoveTowards(go.transform.position, Positions[_currentPointIndex + 1], Time.deltaTime * speed);

                if (((go.transform.position - Positions[_currentPointIndex + 1]).magnitude < 1))
                {
                    _currentPointIndex++;

                    // The index reaches 9 only after the object comes within one unit of sample 9,
                    // so the event fires with the last segment still ahead. groundEventSended
                    // limits it to once per entry.
                    if (JumpOnGroundEvent != null && JumpEventTarget != null && !groundEventSended && _currentPointIndex == Positions.Length - 2)
                    {
                        Fsm.Event(JumpEventTarget, JumpOnGroundEvent);
                        groundEventSended = true;
                    }
                }
            }
            else
            {
                // With ImitateJump the action does not finish on arrival; it lands here, and
                // TransformJump finishes it once the scale settles.
                if (ImitateJump.Value)
                {
                    // Only the first arrival frame flips the flags; later frames leave the landing
                    // phase to TransformJump.
                    if (!groundChecked)
                    {
                        groundChecked = true;
                        grounded = true;
                        jumping = false;
                    }
                }
                else
                {
                    if (FinishEvent != null)
                    {
                        Fsm.Event(FinishEvent);
                    }
                    Finish();
                }
                // Snaps to the last sample on every arrival frame, holding the object still while
                // the landing scale plays.
                go.transform.position = Positions[Positions.Length - 1];
            }
		}
        

        /// <summary>
        /// Three phases. jumping stretches toward x 0.8, y 1.21 at speed per second and holds
        /// there. After arrival, grounded squashes toward x 1.2, y 0.8 at 3 per second, and once x
        /// equals 1.2 exactly, as MoveTowards returns the target, grounded clears. The last branch
        /// then eases to 1, 1 and ends the action.
        /// </summary>
        public void TransformJump()
        {
            if (jumping)
            {
                go.transform.localScale = new Vector3(Mathf.MoveTowards(go.transform.localScale.x, 0.8f, Time.deltaTime * speed),
                                            Mathf.MoveTowards(go.transform.localScale.y, 1.21f, Time.deltaTime * speed),
                                            go.transform.localScale.z);
            }
            else if (grounded)
            {
                go.transform.localScale = new Vector3(Mathf.MoveTowards(go.transform.localScale.x, 1.2f, Time.deltaTime * 3),
                                           Mathf.MoveTowards(go.transform.localScale.y, 0.8f, Time.deltaTime * 3),
                                           go.transform.localScale.z);

                if (go.transform.localScale.x == 1.2f)
                {
                    grounded = false;
                }
            }

            else
            {
                go.transform.localScale = new Vector3(Mathf.MoveTowards(go.transform.localScale.x, 1f, Time.deltaTime * 3),
                                            Mathf.MoveTowards(go.transform.localScale.y, 1f, Time.deltaTime * 3),
                                            go.transform.localScale.z);

                // From x 1.2, y 0.8, both are 0.2 away, so at 3 per second they reach 1 together,
                // after about 0.07 s.
                if (go.transform.localScale.x == 1f)
                {
                    if (FinishEvent != null)
                    {
                        Fsm.Event(FinishEvent);
                    }
                    Finish();
                }
            }
        }

        public override void OnUpdate()
        {
            MoveBezier();
        }

    }

}
