/*
 * Clears the listed variables on entering the state: ints and floats to 0, strings to empty and
 * GameObjects to null, then finishes.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    public class RZ_ResetGlobalVariables : FsmStateAction
    {
        public FsmInt[] intVariable;
        public FsmFloat[] floatVariable;
        public FsmString[] stringVariable;
        public FsmGameObject[] gameobjectVariable;

		public override void OnEnter()
		{
			// Each group is handled on its own, so any of the arrays may be empty.
			if(intVariable.Length > 0)
			{
				foreach(var e in intVariable)
				{
                    // new int() and new float() are the type defaults, 0 and 0f.
                    e.Value = new int();
				}
            }
            if (floatVariable.Length > 0)
            {
                foreach (var e in floatVariable)
                {
                    e.Value = new float();
                }
            }
            if (stringVariable.Length > 0)
            {
                foreach (var e in stringVariable)
                {
                    e.Value = string.Empty;
                }
            }
            if (gameobjectVariable.Length > 0)
            {
                foreach (var e in gameobjectVariable)
                {
                    e.Value = null;
                }
            }
            Finish();
        }
    }
}
