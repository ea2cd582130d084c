/*
 * Compares two integer weights for a lift and uses the result, together with the previous state
 * string, to choose an animation name, a move sound, a new state and a sign character. The new
 * state is "dt" when the left side is heavier, "td" when the right side is heavier and "mm" when
 * they are equal. Success is set only when that state matches trueStageIndex, with 2, 1 and 0
 * standing for "dt", "mm" and "td". The child of znakHolder named ">", "<" or "=" is then coloured
 * and stored in currentZnak, and the action finishes in the same frame.
 */
using TMPro;
using UnityEngine;
namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("FF3_Dev")]
    public class DK_LIFT_CHECKWEIGHT : FsmStateAction
    {

        public FsmInt lPlecho;
        public FsmInt rPlecho;

        public FsmString currentAnimState;
        public FsmString AnimationName;
        public FsmInt trueStageIndex;
        
        public FsmBool successBool;

        public FsmGameObject znakHolder;
        
        
        public FsmGameObject currentZnak;
        public FsmString currentSoundZnak;
        public FsmString currentAnimSound;
    
        
        private string  znak;


        public override void Reset()
        {
                     
        }

        public override void OnEnter()
        {
            successBool.Value = false;

            string currentState = currentAnimState.Value;

            int left = lPlecho.Value;
            int right = rPlecho.Value;
            // The long move sound is the default; it is swapped for the short one only when the
            // state stays the same, such as "dt" staying "dt".
            currentAnimSound.Value = "Lift_LongMove";

            if (left > right)
            {
                
                // In each animation name, the first digit is the previous state and the second is
                // the new one (0 for "td", 1 for "mm", 2 for "dt"), so going from "td" to "dt"
                // picks Vesi_02; if the previous state is none of these, AnimationName keeps its
                // old value.
                if (currentState == "td")
                    AnimationName.Value = "Vesi_02";
                if (currentState == "mm")
                    AnimationName.Value = "Vesi_12";
                if (currentState == "dt")
                {
                    AnimationName.Value = "Vesi_22";
                    currentAnimSound.Value = "Lift_ShortMove";
                }
                
                currentAnimState.Value = "dt";
                
                currentSoundZnak.Value = "more";
                znak = ">";
            }
            else if (left < right)
            {
                
                if (currentState == "td")
                {
                    AnimationName.Value = "Vesi_00";
                    currentAnimSound.Value = "Lift_ShortMove";
                }
                if (currentState == "mm")
                    AnimationName.Value = "Vesi_10";
                if (currentState == "dt")
                    AnimationName.Value = "Vesi_20";
                
                
                currentAnimState.Value = "td";
                currentSoundZnak.Value = "less";

                znak = "<";
            }
            else if (left == right)
            {
                
                if (currentState == "td")
                    AnimationName.Value = "Vesi_01";
                if (currentState == "mm")
                {
                    AnimationName.Value = "Vesi_11";
                    currentAnimSound.Value = "Lift_ShortMove";
                }
                
                if (currentState == "dt")
                    AnimationName.Value = "Vesi_21";
                
                currentAnimState.Value = "mm";
                currentSoundZnak.Value = "equal";
                znak = "=";
            }
                
            // Example: with trueStageIndex 1, success needs equal weights so that the new state is
            // "mm"; any index outside 0 to 2 leaves success false.
            if (trueStageIndex.Value == 2 && currentAnimState.Value == "dt")
                successBool.Value = true;
            else if (trueStageIndex.Value == 1 && currentAnimState.Value == "mm")
                successBool.Value = true;
            else if (trueStageIndex.Value == 0 && currentAnimState.Value == "td")
                successBool.Value = true;
                
            
            
            // znakHolder must have children named ">", "<" and "=", because GetChar returns null
            // when no name matches and the next line uses the result directly.
            GameObject z = GetChar(znak);
            TextMeshPro tmp = z.GetComponent<TextMeshPro>();

            if (successBool.Value)
                tmp.color = new Color(0, 255, 0);
            else         
                tmp.color = new Color(255, 0, 0);
                
            
            currentZnak.Value = z;


            Finish();
        }
        
        
            
        /// <summary>
        /// Searches only the direct children of znakHolder, in transform order, and returns the
        /// first child whose name matches exactly.
        /// </summary>
        public GameObject GetChar(string name)
        {
           
            foreach (Transform child in znakHolder.Value.transform)
            {
                if (child.name == name)
                    return child.gameObject;
            }
            
            return null;
        }
    }
}
