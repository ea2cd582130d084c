/*
 * PlayMaker action that measures how long its state was active and, on exit, writes the seconds
 * rounded to one decimal into a string variable.
 */
using System;
using UnityEngine;
namespace HutongGames.PlayMaker.Actions
{
    public class RN_Timer : FsmStateAction
    {
        public FsmString timer;
        private DateTime enterTime;

        public override void OnEnter()
        {
            enterTime = DateTime.Now;
            timer.Value = string.Empty;
        }

        public override void OnExit()
        {
            // For example, 3.46 s becomes "3.5", formatted with the current culture.
            timer.Value = ((float)Math.Round((DateTime.Now - enterTime).TotalSeconds,1)).ToString();
        }
    }
}
