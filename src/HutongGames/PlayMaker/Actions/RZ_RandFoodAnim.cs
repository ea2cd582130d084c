/*
 * Writes to storeString the name of one randomly chosen animation among those whose toggle is
 * true. Each ticked toggle adds text equal to its own field name, with equal odds. It runs once
 * per state entry and finishes in the same frame.
 */
using System.Collections.Generic;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions {

    public class RZ_RandFoodAnim : FsmStateAction {

        //Toggles     
        public FsmBool PERS_PodPalcem;

        public FsmBool PERS_RADOST;

        public FsmBool PERS_RADOSTx3;

        public FsmBool PERS_SUPERradost;

        public FsmBool PERS_URA;

        public FsmBool PERS_ISPUG;

        public FsmBool PERS_Love;

        public FsmBool PERS_MORGANIE;

        public FsmBool PERS_SMEH;

        public FsmBool PERS_VZRIV;

        public FsmBool PERS_OGLYADIVANIE;

        public FsmBool PERS_OGLYADIVANIE_1;

        public FsmBool PERS_UDIVLENIE;

        public FsmBool PERS_UDIVLENIE_1;

        public FsmBool PERS_NEDOVOLEN;

        public FsmBool PERS_NEDOVOLEN_1;

        public FsmBool PERS_PRIG;

        public FsmBool PERS_PRIG_1;

        public FsmBool PERS_PLYUSHCHIT;

        public FsmBool PERS_PLYUSHCHIT_1;

        public FsmBool PERS_SHTIRIT;

        public FsmBool PERS_SHTIRIT_1;

        public FsmBool PERS_TARASHCHIT;

        public FsmBool PERS_TARASHCHIT_1;

        //Store random choice
        [UIHint(UIHint.Variable)]
        [RequiredField]
        public FsmString storeString;

        public override void OnEnter()
        {
            DoSelectRandomString();
            Finish();
        }

        void DoSelectRandomString()
        {
            //Create a List with all choises
            List<FsmString> allChoices = new List<FsmString>();

            // The order of checks only sets list order. Selection is uniform, so with three
            // toggles ticked each has a one-in-three chance.
            if(PERS_PodPalcem.Value)
            {
                allChoices.Add("PERS_PodPalcem");
            }
            if(PERS_RADOST.Value)
            {
                allChoices.Add("PERS_RADOST");
            }
            if(PERS_RADOSTx3.Value)
            {
                allChoices.Add("PERS_RADOSTx3");
            }
            if(PERS_SUPERradost.Value)
            {
                allChoices.Add("PERS_SUPERradost");
            }
            if(PERS_URA.Value)
            {
                allChoices.Add("PERS_URA");
            }
            if(PERS_ISPUG.Value)
            {
                allChoices.Add("PERS_ISPUG");
            }
            if(PERS_Love.Value)
            {
                allChoices.Add("PERS_Love");
            }
            if(PERS_MORGANIE.Value)
            {
                allChoices.Add("PERS_MORGANIE");
            }
            if(PERS_SMEH.Value)
            {
                allChoices.Add("PERS_SMEH");
            }
            if(PERS_VZRIV.Value)
            {
                allChoices.Add("PERS_VZRIV");
            }
            if(PERS_OGLYADIVANIE.Value)
            {
                allChoices.Add("PERS_OGLYADIVANIE");
            }
            if(PERS_OGLYADIVANIE_1.Value)
            {
                allChoices.Add("PERS_OGLYADIVANIE_1");
            }
            if(PERS_UDIVLENIE.Value)
            {
                allChoices.Add("PERS_UDIVLENIE");
            }
            if(PERS_UDIVLENIE_1.Value)
            {
                allChoices.Add("PERS_UDIVLENIE_1");
            }
            if(PERS_NEDOVOLEN.Value)
            {
                allChoices.Add("PERS_NEDOVOLEN");
            }
            if(PERS_NEDOVOLEN_1.Value)
            {
                allChoices.Add("PERS_NEDOVOLEN_1");
            }
            if(PERS_PRIG.Value)
            {
                allChoices.Add("PERS_PRIG");
            }
            if(PERS_PRIG_1.Value)
            {
                allChoices.Add("PERS_PRIG_1");
            }
            if(PERS_PLYUSHCHIT.Value)
            {
                allChoices.Add("PERS_PLYUSHCHIT");
            }
            if(PERS_PLYUSHCHIT_1.Value)
            {
                allChoices.Add("PERS_PLYUSHCHIT_1");
            }
            if(PERS_SHTIRIT.Value)
            {
                allChoices.Add("PERS_SHTIRIT");
            }
            if(PERS_SHTIRIT_1.Value)
            {
                allChoices.Add("PERS_SHTIRIT_1");
            }
            if(PERS_TARASHCHIT.Value)
            {
                allChoices.Add("PERS_TARASHCHIT");
            }
            if(PERS_TARASHCHIT_1.Value)
            {
                // Each literal must match its field name, so PERS_TARASHCHIT_1 stores the string
                // PERS_TARASHCHIT_1; renaming one without the other splits them.
                allChoices.Add("PERS_TARASHCHIT_1");
            }

            //Generate random choise; with none ticked storeString is left as it was
            if (allChoices.Count > 0)
                storeString.Value = allChoices[Random.Range(0, allChoices.Count)].Value;
        }
    }
}
