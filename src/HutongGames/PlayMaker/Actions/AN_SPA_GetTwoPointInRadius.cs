/*
 * Picks finishPos at radius from the origin in a random direction. The angle is a whole degree
 * from 0 to 359, since the integer Random.Range excludes its maximum. With checkStart set,
 * startPos is finishPos turned a further 180 - delta degrees, so a delta of 20 puts it 160 degrees
 * away.
 */
namespace HutongGames.PlayMaker.Actions
{
    using System;
    using UnityEngine;

    public class AN_SPA_GetTwoPointInRadius : FsmStateAction
    {
        public FsmBool checkStart;
        public FsmFloat delta;
        public FsmVector3 finishPos;
        public FsmFloat radius;
        public FsmVector3 startPos;

        public override void OnEnter()
        {
            float angle = UnityEngine.Random.Range(0, 360);
            this.finishPos.Value = this.RotateV2(Vector3.up * this.radius.Value, angle);
            if (this.checkStart.Value)
            {
                this.startPos.Value = this.RotateV2(this.finishPos.Value, 180f - this.delta.Value);
            }
            base.Finish();
        }

        public Vector3 RotateV2(Vector3 p, float angle)
        {
            float sin = Mathf.Sin((angle * Mathf.PI) / 180f);
            float cos = Mathf.Cos((angle * Mathf.PI) / 180f);
            return new Vector3(((p.x * cos) + (p.y * sin)), ((-p.x * sin) + (p.y * cos)), p.z);
        }
    }
}
