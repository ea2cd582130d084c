/*
 * Picks a random integer between min and max and stores it in storeResult on entering the state,
 * redrawing while the result equals except. max is excluded unless inclusiveMax is set. When on is
 * false the variable is left unchanged and the action just finishes.
 */
using System;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions {
    [ActionCategory("FF2_DevA")]
    [Tooltip("Sets an Integer Variable to a random value between Min/Max except some value.")]
    public class RZ_RandIntWithParams : FsmStateAction {
        
        [RequiredField]
        public FsmInt min;
        
        [RequiredField]
        public FsmInt max;
        
        
        [RequiredField]
        [UIHint(UIHint.Variable)]
        public FsmInt storeResult;

        public FsmInt except;
        public FsmBool on;

        [Tooltip("Should the Max value be included in the possible results?")]
        public bool inclusiveMax;

        public override void Reset()
        {
            min = 0;
            max = 100;
            storeResult=null;
            inclusiveMax = false;
        }

        public override void OnEnter()
        {
            if (on.Value)
            {
                // Draws again until the value differs from except, so except is stored only when
                // the range holds nothing else.
                do
                {
                    // The integer overload of UnityEngine.Random.Range excludes its upper bound,
                    // so adding 1 makes max reachable; e.g. min 1, max 3 gives 1 or 2, or 1 to 3
                    // with inclusiveMax.
                    storeResult.Value = inclusiveMax? 
                        UnityEngine.Random.Range(min.Value, max.Value+1): 
                        UnityEngine.Random.Range(min.Value, max.Value);
                }while( storeResult.Value == except.Value && (inclusiveMax ? max.Value + 1 : max.Value) - min.Value > 1);
            }

            Finish();
        }
    }
}
