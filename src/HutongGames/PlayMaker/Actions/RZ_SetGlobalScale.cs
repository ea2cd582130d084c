/*
 * Sets an object's world scale from vector and/or x, y and z. It writes a local scale, then
 * divides that by each ancestor's local scale up to the root. It runs once on entry, or every
 * update when everyFrame is set.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("FF2_DevB")]
	public class RZ_SetGlobalScale : FsmStateAction
	{
		[RequiredField]
		public FsmOwnerDefault obj;
		[UIHint(UIHint.Variable)]
		public FsmVector3 vector;
		public FsmFloat x;
		public FsmFloat y;
		public FsmFloat z;
		public bool everyFrame;
		private GameObject _go;
		private Vector3 scale;
		
		/// <summary>
		/// Inputs start as "none" variables, so unset ones are skipped rather than read as 0.
		/// </summary>
		public RZ_SetGlobalScale()
		{
			vector = new FsmVector3{ UseVariable = true };
			x = new FsmFloat { UseVariable = true };
			y = new FsmFloat { UseVariable = true };
			z = new FsmFloat { UseVariable = true };
		}
		
		public override void Reset()
		{
			obj = null;
			vector = null;
			x = new FsmFloat { UseVariable = true };
			y = new FsmFloat { UseVariable = true };
			z = new FsmFloat { UseVariable = true };
			everyFrame = false;
		}
		
		public override void OnEnter()
		{
			_go = Fsm.GetOwnerDefaultTarget(obj);
			DoSetScale();
			if(!everyFrame)
			{
				Finish();
			}
		}
		
		public override void OnUpdate()
		{
			DoSetScale();
		}
		
		private void DoSetScale()
		{
			if(_go == null)
			{
				return;
			}
			// vector gives the base (or the current world scale), and each set axis overrides it.
			scale = !vector.IsNone ? vector.Value : _go.transform.lossyScale;
			if(!x.IsNone)
			{
				scale.x = x.Value;
			}
			if(!y.IsNone)
			{
				scale.y = y.Value;
			}
			if(!z.IsNone)
			{
				scale.z = z.Value;
			}
			_go.transform.localScale = scale;
			CalcScale(_go.transform);
		}
		
		/// <summary>
		/// Each level divides the running scale by the parent's localScale; e.g. a target of 2
		/// under a parent of scale 2 and a grandparent of 0.5 gives 2 / 2 / 0.5 = 2 locally, and 2
		/// × 2 × 0.5 = 2 in the world.
		/// </summary>
		private void CalcScale(Transform go)
		{
			if(go.parent != null)
			{
				_go.transform.localScale = DevideVectors(scale, go.parent.localScale);
				scale = _go.transform.localScale;
				CalcScale(go.parent);
			}
		}
		
		private Vector3 DevideVectors(Vector3 a, Vector3 b)
		{
			// A zero axis on the parent is treated as 1, which avoids dividing by zero.
			return new Vector3(
				a.x / ((b.x == 0) ? 1 : b.x), 
				a.y / ((b.y == 0) ? 1 : b.y), 
				a.z / ((b.z == 0) ? 1 : b.z)
			);
		}
		
	}
}
