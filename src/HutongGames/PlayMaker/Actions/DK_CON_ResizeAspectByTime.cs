/*
 * Animates the main camera's orthographic size from its current value to a target over a given
 * number of real-time seconds, using a coroutine started on entering the state that finishes the
 * action when it completes.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
namespace HutongGames.PlayMaker.Actions
{   
    [ActionCategory("FF3_DK")]
    public class DK_CON_ResizeAspectByTime : FsmStateAction
    {
        [ActionSection("Params")]
        public FsmFloat TargetOrthographicSize;
        public FsmFloat _Time;


        public DK_CON_ResizeAspectByTime()
        {
            // _Time defaults to variable mode, so the editor expects it to be bound to an FSM
            // variable.
            _Time = new FsmFloat { UseVariable = true };
        }
        public override void OnEnter()
        {
            StartCoroutine(CamScaling(_Time.Value));
        }

        private IEnumerator CamScaling(float _time)
        {
            
            float _fraction = 0;
            float _startOSize = Camera.main.orthographicSize;
            float _startTime = Time.realtimeSinceStartup;

            
            while (_fraction < 1)
            {
                // Example: going from size 5 to 3 over 2 seconds, at 1 second the fraction is 0.5
                // and the size is 4; Camera.main is looked up again on every frame.
                _fraction = Mathf.Clamp01((Time.realtimeSinceStartup - _startTime) / _time);
                Camera.main.orthographicSize = Mathf.Lerp(_startOSize, TargetOrthographicSize.Value, _fraction);
                yield return null;
            }
            Finish();
        }
    }
}
