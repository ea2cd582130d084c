/*
 * Pushes a body colour, an outline colour, an outline size and a texture influence onto the
 * materials of a list of objects, and optionally onto all their descendants. It does this once on
 * entering the state, or on every update while everyFrame is set. OnEnter and OnUpdate run the
 * same loop, choosing RecursiveSetParam or SetParam according to the recursive flag. SetParam
 * clamps each colour channel to 0..1 before writing to the material, and it writes the clamped
 * value back into the FSM variable itself, so a bound variable keeps that value afterwards.
 */
using DG.Tweening;
using UnityEngine;
namespace HutongGames.PlayMaker.Actions
{
    public class SetOutlineShaderParameters : FsmStateAction
    {
        /// <summary>
        /// Each entry must hold a GameObject, because both loops read its Value without a check.
        /// </summary>
        public FsmGameObject[] objs;
        public FsmFloat A;
        public FsmFloat R;
        public FsmFloat G;
        public FsmFloat B;
        public FsmFloat OutlineSize;
        public FsmFloat TextureInfluence;
        public FsmFloat OutlineR;
        public FsmFloat OutlineG;
        public FsmFloat OutlineB;
        public FsmFloat OutlineA;
        public FsmBool everyFrame;
        public FsmBool recursive;

        public override void OnEnter()
        {
            for (int i = 0; i < objs.Length; i++)
            {
                if (recursive.Value)
                    RecursiveSetParam(objs[i].Value.gameObject);
                else
                    SetParam(objs[i].Value.gameObject);
            }
            
            // When everyFrame is false the action finishes here, so OnUpdate never runs.
            if(!everyFrame.Value)
                Finish();
        }

        public override void OnUpdate()
        {
            
         // Per-frame updates repeat what OnEnter did, down the hierarchy only if recursive is set.
         for (int i = 0; i < objs.Length; i++)
         {
             if (recursive.Value)
                 RecursiveSetParam(objs[i].Value.gameObject);
             else
                 SetParam(objs[i].Value.gameObject);
         }
        }
        
         /// <summary>
         /// Sets the given object, then recurses into every child so that the whole subtree is
         /// reached.
         /// </summary>
         public  void RecursiveSetParam(GameObject gameObj)
         {
           
             SetParam(gameObj);
             for (int i = 0; i < gameObj.transform.childCount; i++)
             {
                 
                 SetParam(gameObj.transform.GetChild(i).gameObject);   
                 RecursiveSetParam(gameObj.transform.GetChild(i).gameObject);
             }
         }

         public void SetParam(GameObject go)
         {
             // Only objects with a MeshRenderer are changed; others are passed over, though the
             // recursive walk still visits their children.
             if (go.GetComponent<MeshRenderer>() != null)
             {
                  // Example: an R of 1.4 becomes 1 and an R of -0.2 becomes 0; the same clamp
                  // applies to G, B, A and the four outline channels.
                  if (R.Value > 1)
                  {
                      R.Value = 1f;
                  }
                  if (R.Value < 0)
                  {
                      R.Value = 0f;
                  }

                  if (G.Value > 1)
                  {
                      G.Value = 1f;
                  }
                  if (G.Value < 0)
                  {
                      G.Value = 0f;
                  }

                  if (B.Value > 1)
                  {
                      B.Value = 1f;
                  }
                  if (B.Value < 0)
                  {
                      B.Value = 0f;
                  }


                  if (A.Value > 1)
                  {
                      A.Value = 1f;
                  }
                  if (A.Value < 0)
                  {
                      A.Value = 0f;
                  }


                  if (OutlineR.Value > 1)
                  {
                      OutlineR.Value = 1f;
                  }
                  if (OutlineR.Value < 0)
                  {
                      OutlineR.Value = 0f;
                  }

                  if (OutlineG.Value > 1)
                  {
                      OutlineG.Value = 1f;
                  }
                  if (OutlineG.Value < 0)
                  {
                      OutlineG.Value = 0f;
                  }

                  if (OutlineB.Value > 1)
                  {
                      OutlineB.Value = 1f;
                  }
                  if (OutlineB.Value < 0)
                  {
                      OutlineB.Value = 0f;
                  }


                  if (OutlineA.Value > 1)
                  {
                      OutlineA.Value = 1f;
                  }
                  if (OutlineA.Value < 0)
                  {
                      OutlineA.Value = 0f;
                  }


                  // Each access to material works on this renderer's own material instance, so the
                  // changes do not reach other objects that share the original material.
                  go.GetComponent<Renderer>().material.color = new Color(R.Value, G.Value, B.Value, A.Value);

                  go.GetComponent<Renderer>().material.SetFloat("_OutlineSize", OutlineSize.Value);

                  go.GetComponent<Renderer>().material.SetFloat("_TexInfluence", TextureInfluence.Value);



                  // _OutlineColor is written with SetVector in RGBA order, the same channel order
                  // used for the body colour above.
                  go.GetComponent<Renderer>().material.SetVector("_OutlineColor",
                      new Vector4(OutlineR.Value, OutlineG.Value, OutlineB.Value, OutlineA.Value));
             }
         }
       
    }
}
