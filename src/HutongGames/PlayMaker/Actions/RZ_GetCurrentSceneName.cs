/*
 * Stores the loaded level's name in a string variable, reporting the PICCA scene as PICCA_LEVELS,
 * then finishes at once.
 */
namespace HutongGames.PlayMaker.Actions
{
	public class RZ_GetCurrentSceneName : FsmStateAction
	{
		public FsmString storeResult;

		public override void OnEnter()
		{
			if (!storeResult.IsNone)
			{
				storeResult.Value = UnityEngine.Application.loadedLevelName;
			}

			if (storeResult.Value == "PICCA")
			{
				storeResult.Value = "PICCA_LEVELS";
			}

			Finish();
		}
	}
}
