/*
 * Each frame, measures the distance between two objects in the x-y plane and sends Exit once it
 * reaches the target distance in the chosen direction. It finishes instead if either object is
 * missing.
 */
namespace HutongGames.PlayMaker.Actions
{
	public class RZ_GetDistance : FsmStateAction
	{
		public FsmOwnerDefault	GOfrom;
		public FsmOwnerDefault	GOto;
		public FsmFloat		targetDistance;
		public FsmEvent		Exit;
		public Distance		GreaterLess;

		UnityEngine.GameObject	from;
		UnityEngine.GameObject	to;
		UnityEngine.Vector2	fromPos;
		UnityEngine.Vector2	toPos;
		float			distance;

		/// <summary>
		/// Targets are resolved only once on entry, so later changes to GOfrom or GOto take effect
		/// only when the state is entered again.
		/// </summary>
		public override void OnEnter()
		{
			from	= Fsm.GetOwnerDefaultTarget(GOfrom);
			to	= Fsm.GetOwnerDefaultTarget(GOto);
		}

		public override void OnUpdate()
		{
			if(!from || !to)
			{
				Finish();
				return;
			}

			fromPos	= from.transform.position;
			toPos	= to.transform.position;

			// Example: from (0,0,5) to (3,4,0) gives 5, because the Vector2 conversion drops z.
			distance = UnityEngine.Vector2.Distance(fromPos, toPos);

			switch(GreaterLess)
			{
				case Distance.Greater:
					if(distance >= targetDistance.Value)
						Fsm.Event(Exit);
					break;
				case Distance.Less:
					if(distance <= targetDistance.Value)
						Fsm.Event(Exit);
					break;
			}
		}
	}
}
