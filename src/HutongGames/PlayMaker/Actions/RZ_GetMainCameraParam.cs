/*
 * On entry, either copies the main camera's orthographic size, aspect and position into variables
 * or, when SetParams is true, writes them back to the camera, then finishes. When reading, XSize
 * is derived as orthographic size times aspect.
 */
namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("FF2_Boris")]
	public class RZ_GetMainCameraParam : FsmStateAction
	{
		public FsmFloat	XSize;
		public FsmFloat	YAndOrtSize;
		public FsmFloat	Aspect;
		public FsmFloat	CamPosX;
		public FsmFloat	CamPosY;
		public FsmFloat	CamPosZ;
		public FsmVector3 CamPosition;
		public FsmBool	SetParams;

		public override void OnEnter()
		{
			var cam = UnityEngine.Camera.main;

			if (SetParams.Value == true)
			{
				cam.orthographicSize	 = YAndOrtSize.Value;
				cam.aspect		 = Aspect.Value;
				cam.gameObject.transform.position = CamPosition.Value;
				// This replaces the position just set from CamPosition, so the three separate
				// floats decide where the camera ends up.
				cam.gameObject.transform.position = new UnityEngine.Vector3(CamPosX.Value, CamPosY.Value, CamPosZ.Value);

			}
			else
			{
                		// Example: orthographic size 5 and aspect 1.6 give XSize 8, which is half
                		// the visible width in world units.
                		XSize.Value			= cam.orthographicSize * cam.aspect;
                		YAndOrtSize.Value		= cam.orthographicSize;
                		Aspect.Value			= cam.aspect;
                		CamPosition.Value		= cam.gameObject.transform.position;
                		CamPosX.Value			= cam.gameObject.transform.position.x;
                		CamPosY.Value			= cam.gameObject.transform.position.y;
                		CamPosZ.Value			= cam.gameObject.transform.position.z;
			}
			Finish();
		}
	}
}
