/*
 * Destroys each non-null object in the array, either right away or after delay seconds. It can
 * detach their children so those survive and can also destroy the FSM's owner, then finishes.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("FF2_Viktor")]
	[Tooltip("Destroys a Game Object.")]
	public class RZ_DestroyObject : FsmStateAction
	{
		[Tooltip("The GameObject to destroy.")]
		[RequiredField]
		public FsmGameObject[] gameObject;

		[HasFloatSlider(0,5)]
		[Tooltip("Optional delay before destroying the Game Object.")]
		public FsmFloat delay;

		[Tooltip("Detach children before destroying the Game Object.")]
		public FsmBool detachChildren;
        public FsmBool DestroySelf;

		public override void Reset()
		{
			gameObject = null;
			delay = 0f;
		}

		public override void OnEnter()
		{
            foreach (var t in gameObject)
			{
				if (t.Value != null)
				{
					if (delay.Value <=0)
					{
						Object.Destroy(t.Value);
					}
					else
					{
						Object.Destroy(t.Value, delay.Value);
					}

					// Detaching after the Destroy call still works because Destroy happens at the
					// end of the frame at the earliest, so children unparented now are not
					// destroyed along with it.
					if (detachChildren.Value)
					{
						t.Value.transform.DetachChildren();
					}
				}
			}


            if (DestroySelf.Value)
                Object.Destroy(Owner);

			Finish();
		}
	}
}
