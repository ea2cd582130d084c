/*
 * Stores the x and y size of the object's mesh bounds, in the mesh's local units, in two float
 * variables, then finishes. Without a MeshFilter, both are left unchanged.
 */
namespace HutongGames.PlayMaker.Actions
{
	public class RZ_GetTextureSize : FsmStateAction
	{
		public FsmOwnerDefault	gameObject;
		public FsmFloat		X;
		public FsmFloat		Y;

		public override void OnEnter()
		{
			var go = Fsm.GetOwnerDefaultTarget(gameObject);

			if(go)
			{
				UnityEngine.MeshFilter mes;
				if(mes = go.GetComponent<UnityEngine.MeshFilter>())
				{
					if(X != null)
					{
						X.Value = mes.mesh.bounds.size.x;
					}
					
					if(Y != null)
					{
						Y.Value = mes.mesh.bounds.size.y;
					}
				}
			}

			Finish();
		}
	}
}
