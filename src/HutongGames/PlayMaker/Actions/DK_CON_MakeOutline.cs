/*
 * Switches the renderers of a target object, and optionally its descendants, to an outline shader
 * and sets the outline colour and size. It does this either once on entering the state or as an
 * animation over a set time. OnEnter resolves the target and either calls RecursiveMakeOutline
 * directly with the configured values or starts MakeOutlineByTime. MakeOutlineByTime reads the
 * starting outline from the first matching child material, then calls RecursiveMakeOutline every
 * frame with interpolated alpha and size. The renderer and material fields are scratch state
 * reused by each recursive call, and OnExit stops the coroutine if one was started.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("FF3_DK")]
    public class DK_CON_MakeOutline : FsmStateAction
    {
        public FsmOwnerDefault GO;
        public FsmColor OutlineColor;
        public FsmFloat OutlineSize;
        public FsmBool Use8Sample;
        /// <summary>
        /// When true, children are walked depth-first; when false, only the target's own renderer
        /// is touched.
        /// </summary>
        public bool isRecursive;
        /// <summary>
        /// A child whose name exactly equals the string form of any entry is skipped together with
        /// its whole subtree; an empty array lets every child through.
        /// </summary>
        [Tooltip("The Array of objects.")]
        [UIHint(UIHint.Variable)]
        public FsmArray UnprocessedObjectsNames;

        public FsmBool SetOutlineByTime;
        public FsmFloat _Time;
        private Coroutine TimeOutline;
        private GameObject gameObject;
        private Renderer renderer;
        private Material material;    
        private Texture _oldAlpha;
        private Texture _oldMainTex;

        public override void OnEnter()
        {
            gameObject = Fsm.GetOwnerDefaultTarget(GO);
            
           
            
            if (SetOutlineByTime.Value)  
            {
                // The handle is kept so OnExit can stop the animation if the state is left early;
                // the coroutine calls Finish itself once it reaches its end.
                TimeOutline = StartCoroutine(MakeOutlineByTime(_Time.Value));
            }
            else
            {
                 RecursiveMakeOutline(gameObject, OutlineColor.Value, OutlineSize.Value);
            }
            
          
        }

        private void RecursiveMakeOutline(GameObject go, Color currentColor, float outlineSize)
        {
            renderer = go.GetComponent<Renderer>();

            if (renderer)
            {
                // Reading renderer.material gives this renderer its own material instance, so the
                // shader and property changes below affect only this object.
                material = renderer ? renderer.material : null;
            }
            if (material)
              {
                  _oldAlpha = null;
                  _oldMainTex = null;
                  material.shader = Shader.Find("BelderoUber/RGB+A/TC/Compose: Outline");

                  if (Use8Sample.Value)
                      material.SetFloat("_Use8Samples", 1);

                  material.SetColor("_OutlineColor", currentColor);
                  material.SetFloat("_OutlineSize", outlineSize);
              }

            if (isRecursive == true)
            {
                for (int i = 0; i < go.transform.childCount; i++)
                {
                    if (UnprocessedObjectsNames.Length > 0)
                    {
                        bool isUnproccessed = false;
                        for (int j = 0; j < UnprocessedObjectsNames.Length; j++)
                        {
                            if (go.transform.GetChild(i).name == UnprocessedObjectsNames.Values[j].ToString())
                                isUnproccessed = true;
                        }

                        if (!isUnproccessed)
                        {
                            RecursiveMakeOutline(go.transform.GetChild(i).gameObject, currentColor, outlineSize);
                        }
                    }
                    else
                    {
                        RecursiveMakeOutline(go.transform.GetChild(i).gameObject, currentColor, outlineSize);
                    }
                }
            }
        }

        public override void OnExit()
        {

            if (TimeOutline != null)
            {
                StopCoroutine(TimeOutline);
            }
        }

        private IEnumerator MakeOutlineByTime(float _time)
        {
            Color currentColor = OutlineColor.Value;
            
            // Real time since startup is used, so the animation runs at the same pace even when
            // Time.timeScale is changed or zero.
            float _startTime = Time.realtimeSinceStartup;
            float _outlineSize = 0;
            float _alpha = 0;
            float _fraction = 0;
            
            float startOutlineSize = 0;
            float startOutlineAlpha = 0;
            
            // Only the first renderer whose material already uses the outline shader supplies the
            // starting alpha and size; if none matches, both start at 0 and the outline grows from
            // nothing.
            Renderer[] r = gameObject.GetComponentsInChildren<Renderer>();
            foreach (var item in r)
            {
                Material _material = item.material;
                if(_material && _material.shader == Shader.Find("BelderoUber/RGB+A/TC/Compose: Outline"))
                {
                    Color outlineColor = _material.GetColor("_OutlineColor");
                    startOutlineAlpha = outlineColor.a;
                    startOutlineSize = _material.GetFloat("_OutlineSize");
                    break;
                }
            }
            
            while (_fraction < 1)
            {
                // Example: with _time 2 and 0.5 seconds elapsed, _fraction is 0.25; alpha eases in
                // and out via SmoothStep while size moves linearly, and the loop ends on the frame
                // _fraction reaches 1, after the exact target values have been applied.
                _fraction = Mathf.Clamp01((Time.realtimeSinceStartup - _startTime) / _time);
                
                _alpha = Mathf.SmoothStep(startOutlineAlpha,OutlineColor.Value.a,_fraction);
                _outlineSize = Mathf.Lerp(startOutlineSize,OutlineSize.Value,_fraction);
                // Only the alpha channel is animated; RGB is the configured outline colour from
                // the first frame on.
                currentColor.a = _alpha;
                
                RecursiveMakeOutline(gameObject, currentColor, _outlineSize);
                yield return null;
            }
            Finish();
        }
    }
}
