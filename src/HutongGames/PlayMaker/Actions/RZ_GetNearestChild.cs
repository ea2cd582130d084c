/*
 * Finds the child of a parent object that lies nearest a source object in the x-y plane and within
 * maxNeedDistance, and stores it, once or every frame. The source and parent transforms are cached
 * on entry and reused by each later update.
 */
namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("FF2_Kirill")]
	public class RZ_GetNearestChild : FsmStateAction
	{
		public FsmOwnerDefault	fromObj;
		public FsmGameObject	parent;
		public FsmFloat		maxNeedDistance;
		public FsmGameObject	storeGameObject;
		public FsmBool		everyFrame 		= false;
		
		UnityEngine.Transform _go;
		UnityEngine.Transform _parent;

		public override void OnEnter()
		{
			_go 	= Fsm.GetOwnerDefaultTarget(fromObj).transform;
			_parent = parent.Value.transform;

		        storeGameObject.Value = CheckDistanceToAll();

		        if (!everyFrame.Value)
		        {
		            Finish();
		        }
		}

		public override void OnUpdate () 
		{
			storeGameObject.Value = CheckDistanceToAll();
		}


		UnityEngine.GameObject CheckDistanceToAll()
		{
			// Starting at float.MaxValue lets the first child in range win. With no children, or
			// none in range, the result is null.
			float minDistance = float.MaxValue;
			float distance;
			UnityEngine.GameObject nearest = null;
			for (int i = 0; i < _parent.childCount; ++i)
			{
				distance = GetDistance(_go.position, _parent.GetChild(i).position);
				// Strict less-than keeps the earlier child when two are equally close.
				if(distance < minDistance && distance <= maxNeedDistance.Value)
				{
					minDistance = distance;
					nearest = _parent.GetChild(i).gameObject;
				}
			}
			return nearest;
		}

		float GetDistance(UnityEngine.Vector3 from, UnityEngine.Vector3 to) 
		{
			// Example: (0,0,9) to (3,4,0) gives 5, because z is ignored.
			return UnityEngine.Mathf.Sqrt((to.x - from.x) * (to.x - from.x) + (to.y - from.y) * (to.y - from.y));
		}
	}
}
