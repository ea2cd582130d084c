/*
 * Applies one screen orientation setup on entering the state, then finishes. fixOrientation turns
 * all four autorotation flags off. Otherwise the autorotate bools turn the landscape and/or
 * portrait pairs on. Only when neither applies is Screen.orientation set to the chosen value.
 */
using HutongGames.PlayMaker.Actions;

namespace HutongGames.PlayMaker.Actions
{
    public class RZ_SetScreenOrientation : FsmStateAction
    {
        public UnityEngine.ScreenOrientation orientation;

        public bool fixOrientation;

        public bool autorotateToLandscape;

        public bool autorotateToPortrait;

        public override void OnEnter()
        {
            bool stateForAuto;
            // fixOrientation takes priority over both autorotate bools and never sets
            // Screen.orientation itself.
            if(fixOrientation)
            {
                stateForAuto = false;
                UnityEngine.Screen.autorotateToPortraitUpsideDown = stateForAuto;
                UnityEngine.Screen.autorotateToPortrait = stateForAuto;
                UnityEngine.Screen.autorotateToLandscapeRight = stateForAuto;
                UnityEngine.Screen.autorotateToLandscapeLeft = stateForAuto;
            }

            else if(autorotateToLandscape || autorotateToPortrait)
            {  

                // This branch only turns flags on, so a pair that was not requested keeps whatever
                // setting it already had.
                if(autorotateToLandscape)
                {
                    stateForAuto = true;
                    UnityEngine.Screen.autorotateToLandscapeRight = stateForAuto;
                    UnityEngine.Screen.autorotateToLandscapeLeft = stateForAuto;
                }
                
                if(autorotateToPortrait)
                {
                    stateForAuto = true;
                    UnityEngine.Screen.autorotateToPortraitUpsideDown = stateForAuto;
                    UnityEngine.Screen.autorotateToPortrait = stateForAuto;
                }
            }

            else
                UnityEngine.Screen.orientation = orientation;

            Finish();
        }
    }
}
