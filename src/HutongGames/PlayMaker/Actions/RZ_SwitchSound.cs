/*
 * Drags the target transform with the pointer read from InputMT, keeping the offset between
 * pointer and object taken on entry. Position is clamped to the extrX and extrY ranges, and one
 * axis can be locked. On release it sends onTap for a short press and onMouseUp for a longer one.
 * The action never calls Finish, so these events are what leave the state.
 */
using System;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{

    /// <summary>
    /// Holds a min and max pair, used as clamp bounds for one axis.
    /// </summary>
    public class Extr
    {
        public FsmFloat min;
        public FsmFloat max;
    }

	[ActionCategory("FF2_Garrovex")]
    public class RZ_SwitchSound : FsmStateAction
	{
		#region parameters
		[RequiredField]
        public FsmOwnerDefault movementGO;

        [RequiredField]       
		public FsmEvent onMouseUp;

        public FsmEvent onTap;
		#endregion

		#region extremumes
		public Extr extrX;
		public Extr extrY;
		#endregion

		#region private
		Transform _transfGO;
		Vector3 _delta;
		Vector3 _moveVect;
		Vector3 _currentPos;
		private Int32 framesCount;
		#endregion

		#region AXIS_BLOCKING
		[ActionSection("Block AXIS")]
		[UIHint(UIHint.FsmBool)]
		public FsmBool axisX = false;
		[UIHint(UIHint.FsmBool)]
		public FsmBool axisY = false;
		#endregion

		public Space space = Space.Self;

        public override void OnEnter()
        {
			framesCount = 1;
            _transfGO = Fsm.GetOwnerDefaultTarget(movementGO).transform;
			
			if (space == Space.Self)
			{
				_currentPos = _transfGO.localPosition;
	            // The delta is the pointer's world point (the ray origin) minus the object
	            // position. With the object at (2,0) and the pointer at (3,1), the delta is (1,1),
	            // so when the pointer moves to (5,1) the object goes to (4,0) instead of jumping
	            // under the pointer.
	            _delta = Camera.main.ScreenPointToRay(InputMT.mousePosition).origin - _transfGO.localPosition;
			}
			else
			{
				_currentPos = _transfGO.position;
				_delta = Camera.main.ScreenPointToRay(InputMT.mousePosition).origin - _transfGO.position;
			}
			// Zeroing z keeps the drag in the XY plane. The object's own z is carried through from
			// its current position.
			_delta.z = 0f;
		}

        public override void OnUpdate()
    	{
			framesCount++;
          
            // The position is recalculated and written only while button 0 is held.
            if (InputMT.GetMouseButton(0)) // отслеживаем клики мыши
            {
				if (space == Space.Self)
				{
					_currentPos = _transfGO.localPosition;
				}
				else
				{
					_currentPos = _transfGO.position;
				}
				
				// axisX true locks X so only Y follows the pointer, and axisY true locks Y. When
				// both are true, the axisX branch wins and Y still moves.
				if (!axisX.Value && !axisY.Value)
				{
		            _moveVect = Camera.main.ScreenPointToRay(InputMT.mousePosition).origin - _delta;
		           
				    _currentPos = new Vector3(_moveVect.x, _moveVect.y, _currentPos.z);

				    // Each clamp uses the matching Extr values, so extrX.min 0 and extrX.max 5
				    // keep x within 0 to 5 no matter where the pointer goes.
				    if (_currentPos.x < extrX.min.Value) _currentPos = new Vector3(extrX.min.Value, _currentPos.y, _currentPos.z);
				    if (_currentPos.x > extrX.max.Value) _currentPos = new Vector3(extrX.max.Value, _currentPos.y, _currentPos.z);

				    if (_currentPos.y < extrY.min.Value) _currentPos = new Vector3(_currentPos.x, extrY.min.Value, _currentPos.z);
				    if (_currentPos.y > extrY.max.Value) _currentPos = new Vector3(_currentPos.x, extrY.max.Value, _currentPos.z);
				}
				else if (axisX.Value)
				{
					_moveVect = Camera.main.ScreenPointToRay(InputMT.mousePosition).origin - _delta;
				  
					_currentPos = new Vector3(_currentPos.x, _moveVect.y, _currentPos.z);

					if (_currentPos.y < extrY.min.Value) _currentPos = new Vector3(_currentPos.x, extrY.min.Value, _currentPos.z);
					if (_currentPos.y > extrY.max.Value) _currentPos = new Vector3(_currentPos.x, extrY.max.Value, _currentPos.z);
				}

				else if (axisY.Value)
				{
					_moveVect  = Camera.main.ScreenPointToRay(InputMT.mousePosition).origin - _delta;
				  
					_currentPos = new Vector3(_moveVect.x, _currentPos.y, _currentPos.z);

					if (_currentPos.x < extrX.min.Value) _currentPos = new Vector3(extrX.min.Value, _currentPos.y, _currentPos.z);
					if (_currentPos.x > extrX.max.Value) _currentPos = new Vector3(extrX.max.Value, _currentPos.y, _currentPos.z);
				}

				if (space == Space.Self)
				{
					_transfGO.localPosition = _currentPos;
				}
				else
				{
					_transfGO.position = _currentPos;
				}
            }

			if(InputMT.GetMouseButtonUp(0))
			{
				// The counter is 1 on entry and is incremented at the start of each update, so a
				// release seen within the first nine updates counts as a tap.
				if(framesCount <= 10) {
                    Fsm.Event(onTap);
                }
				else
					Fsm.Event(onMouseUp);
			}
        }        
    }
}
