/*
 * One action stores the current time of day as a string with tenths of a second. The other parses
 * two such strings and stores the first minus the second in milliseconds, optionally drawing the
 * result on screen.
 */
using System;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("FF3_DK")]
    public class DK_GetCurrentTime : FsmStateAction
    {
        public FsmString storeTimeString;

        public override void OnEnter()
        {
            storeTimeString.Value = System.DateTime.Now.ToString("HH:mm:ss.f");
            Finish();
        }
    }

    [ActionCategory("FF3_DK")]
    public class DK_GetTotalTime : FsmStateAction
    {
        public FsmString firstTimeString = new FsmString { UseVariable = true };
        public FsmString secondTimeString = new FsmString { UseVariable = true };
        public FsmFloat totalMiliseconds = new FsmFloat { UseVariable = true };
        public FsmBool ShowTime;

        public override void OnEnter()
        {
            DateTime firstTime = DateTime.Parse(firstTimeString.Value);
            DateTime secondTime = DateTime.Parse(secondTimeString.Value);
            // For example, first "12:00:01.5" and second "12:00:00.2" give 1300. Both times parse
            // onto the same date, so a span crossing midnight comes out negative.
            totalMiliseconds.Value = (float)(firstTime - secondTime).TotalMilliseconds;
            Finish();
        }

        /// <summary>
        /// Runs on every GUI pass while the state is active and shows the last stored value.
        /// </summary>
        public override void OnGUI()
        {
            if (ShowTime.Value)
            {
                GUIStyle style = new GUIStyle();
                style.fontSize = 30;
                style.fontStyle = FontStyle.Bold;
                style.normal.textColor = Color.red;
                GUI.Label(new Rect(0, 0, 150f, 150f), "LoadLevelTime: " + totalMiliseconds.Value, style);
            }
        }
    }
}
