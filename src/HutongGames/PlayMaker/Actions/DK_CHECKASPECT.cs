/*
 * Sorts the main camera's aspect ratio into six bands, testing from widest down. It stores the
 * band's name in saveAspectName, sends that band's event if one is assigned, and then finishes.
 */
namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("FF3_DK")]
	public class DK_CHECKASPECT : FsmStateAction
	{
		public FsmEvent		_iPhoneX;
		public FsmEvent		_18on9;
		public FsmEvent		_16on9;
		public FsmEvent		_16on10;
		public FsmEvent		_4on3;
		public FsmEvent		_3on2;
		public FsmString	saveAspectName=new FsmString(){UseVariable=true};

		public override void OnEnter()
		{
			float aspect= UnityEngine.Camera.main.aspect;
			if(aspect >=  2.16f)
			{
				saveAspectName.Value="iPhoneX";
				if(_iPhoneX!=null)Fsm.Event(_iPhoneX);
			}
			else if(aspect >= 2.0f)
			{
				saveAspectName.Value="18on9";
				if(_18on9!=null)Fsm.Event(_18on9);
			}
			else if(aspect >= 1.7f)
			{
				// 16:9 is about 1.78, so it clears 1.7 but not 2.0.
				saveAspectName.Value="16on9";
				if(_16on9!=null)Fsm.Event(_16on9);
			}
			else if(aspect >= 1.6f)
			{
				saveAspectName.Value="16on10";
				if(_16on10!=null)Fsm.Event(_16on10);
			}
			else  if(aspect >= 1.49f)
			{
				saveAspectName.Value="3on2";
				if(_3on2!=null)Fsm.Event(_3on2);
			}
			else
			{
				// Narrower screens, such as 4:3 at about 1.33, land here.
				saveAspectName.Value="4on3";
				if(_4on3!=null)Fsm.Event(_4on3);
			}

			Finish();
		}
	}
}
