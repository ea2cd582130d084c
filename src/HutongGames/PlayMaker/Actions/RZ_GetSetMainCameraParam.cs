/*
 * When Get is true, reads the main camera's orthographic size and aspect into float variables;
 * otherwise it sets only the orthographic size. It then finishes.
 */
namespace HutongGames.PlayMaker.Actions
{
	[Tooltip("Get or set main camera params.")]
	[ActionCategory("FF2_Kirill")]
	public class RZ_GetSetMainCameraParam : FsmStateAction
	{
		public RZ_GetSetMainCameraParam()
		{
			// The constructor makes reading the default and marks both floats as variable-backed
			// rather than constants.
			Get				= true;
			OrthographicSize	= new FsmFloat() { UseVariable = true };
			Aspect			= new FsmFloat() { UseVariable = true };
		}

		[Tooltip("Is true: get main camera params, else: set camera params (orthographic size only).")]
		public FsmBool		Get;
		[ActionSection("Params")]
		public FsmFloat		OrthographicSize;
		public FsmFloat		Aspect;

		public override void OnEnter()
		{
			if (Get.Value)
			{
				OrthographicSize.Value	= UnityEngine.Camera.main.orthographicSize;
				Aspect.Value		= UnityEngine.Camera.main.aspect;

			}
			else
			{
				UnityEngine.Camera.main.orthographicSize = OrthographicSize.Value;
			}
			Finish();
		}
	}
}
