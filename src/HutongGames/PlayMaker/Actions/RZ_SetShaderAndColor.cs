/*
 * Clamps the R, G, B and A variables to 0..1 and writes the clamped values back into them. It then
 * updates the MeshRenderer on the target, and on every descendant when isRecursive is true. If
 * shaderName is given, the material's shader is swapped for Shader.Find's result, and the material
 * color is set. With everyFrame the same work repeats on the transform cached on entry.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("FF2_Garrovex")]
    public class RZ_SetShaderAndColor : FsmStateAction
    {
		public FsmOwnerDefault owner;
		public FsmString shaderName;
		public FsmFloat R;
		public FsmFloat G;
		public FsmFloat B;
		public FsmFloat A;
		public FsmBool isRecursive =true;
		public FsmBool everyFrame =false;
		
		private Transform tr;
		
		void SetShaderAndColor(Transform trans)
		{
			// Only a MeshRenderer is handled, so objects with other renderer types are left
			// untouched. Reading material gives this renderer its own material instance.
			Renderer r = trans.GetComponent<MeshRenderer>();
			if(r!=null){
				
				if(!shaderName.IsNone && shaderName.Value != null && shaderName.Value.Length > 0)
				{
					if(shaderName.Value.Contains("RGBA"))
					{
						// The replacement is written back into the shaderName variable. Since
						// "RGB+A" does not contain "RGBA", later calls find nothing to replace.
						shaderName.Value = shaderName.Value.Replace("RGBA", "RGB+A");
						
					}
					r.material.shader = Shader.Find(shaderName.Value);
				}
                r.material.color = new Color (R.Value,G.Value,B.Value,A.Value);
			}
		}
		
		void RecursiveSetShaderAndColor(Transform trans)
		{
			SetShaderAndColor(trans);

			// Visits the whole subtree depth first, starting with the transform passed in.
			for (int i=0; i<trans.transform.childCount; i++)
			{
				SetShaderAndColor(trans.GetChild(i));
				RecursiveSetShaderAndColor(trans.GetChild(i));
			}
		}

		public override void OnEnter()
		{
			// The transform is resolved only here, and OnUpdate reuses it even if the owner
			// option's target changes.
			tr = Fsm.GetOwnerDefaultTarget(owner).transform;
			// For example, an R of 1.4 becomes 1.0 and a negative A becomes 0.0, and both stored
			// variables keep the clamped numbers.
			if(R.Value>1.0f) R.Value = 1.0f;
			if(R.Value<0.0f) R.Value = 0.0f;
			if(G.Value>1.0f) G.Value = 1.0f;
			if(G.Value<0.0f) G.Value = 0.0f;
			if(B.Value>1.0f) B.Value = 1.0f;
			if(B.Value<0.0f) B.Value = 0.0f;
			if(A.Value>1.0f) A.Value = 1.0f;
			if(A.Value<0.0f) A.Value = 0.0f;
			
            if (isRecursive.Value)
                RecursiveSetShaderAndColor (tr);
            else
                SetShaderAndColor (tr);
            
			if(!everyFrame.Value)Finish();
		}

		public override void OnUpdate()
		{
			if(isRecursive.Value)RecursiveSetShaderAndColor (tr);
			else SetShaderAndColor (tr);
		}
	}
}
