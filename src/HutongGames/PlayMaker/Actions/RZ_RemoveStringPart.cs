/*
 * Removes the first occurrence of deleteStr from inputStr and writes the result to outputStr on
 * entering the state.
 */
using HutongGames.PlayMaker;
using SimpleJSON;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("FF2_DevA")]

    public class RZ_RemoveStringPart : FsmStateAction
    {
        public FsmString inputStr;
        public FsmString deleteStr;
        public FsmString outputStr;

        public override void OnEnter()
        {
			// When deleteStr does not occur, outputStr is left untouched and Finish is not called.
			if(inputStr.Value.Contains(deleteStr.Value))
			{
				int partPosition = inputStr.Value.IndexOf(deleteStr.Value);
				outputStr.Value = inputStr.Value.Remove(partPosition, deleteStr.Value.Length);
				Finish();
			}
        }
    }
}
