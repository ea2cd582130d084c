/*
 * Steers the owner object toward the point (CameraX, CameraY) relative to the main camera. Without
 * everyFrame, OnEnter only stores the direction and finishes. Otherwise OnUpdate recomputes the
 * direction every frame. With moveBack set, it winds startTime down and shrinks the owner's
 * position toward the origin. Without it, it winds startTime up to timeToMaxDelta and moves the
 * owner toward direction × radius.
 */
namespace HutongGames.PlayMaker.Actions
{
    using System;
    using UnityEngine;

    public class AN_SPA_MoveControl : FsmStateAction
    {
        private Vector3 bufPos;
        public FsmFloat CameraX;
        public FsmFloat CameraY;
        public FsmVector3 direction;
        public FsmBool everyFrame;
        private Vector2 _mousePos;
        public FsmOwnerDefault owner;
        public FsmFloat radius;
        private Vector3 delta;
        public FsmFloat timeToMaxDelta;
        private Vector3 tarelkaDir;
        public FsmFloat startTime;
        public FsmBool moveBack;
        public FsmFloat maxDelta;
        public FsmFloat speed;
        public FsmFloat zPos;
        private Transform trans;

        public override void OnEnter()
        {
            GameObject ownerObject = base.Fsm.GetOwnerDefaultTarget(this.owner);
            this.trans = ownerObject.transform;
            this._mousePos.x = this.CameraX.Value;
            this._mousePos.y = this.CameraY.Value;
            if (!this.everyFrame.Value)
            {
                // direction is the normalised XY offset from the main camera to (CameraX,
                // CameraY), with z zero.
                this.direction.Value = Vector3.Normalize(this._mousePos - (Vector2) Camera.main.transform.position);
                base.Finish();
            }
        }

        public override void OnUpdate()
        {
            this._mousePos.x = this.CameraX.Value;
            this._mousePos.y = this.CameraY.Value;
            this.direction.Value = Vector3.Normalize(this._mousePos - (Vector2) Camera.main.transform.position);
            // delta grows with startTime: startTime 0.5 and timeToMaxDelta 1 make it half of
            // direction.
            this.delta = this.direction.Value * (this.startTime.Value / this.timeToMaxDelta.Value);
            if (this.moveBack.Value)
            {
                this.tarelkaDir = (Vector2) Vector3.Normalize(this.trans.position - Camera.main.transform.position);
                if (this.startTime.Value > 0f)
                {
                    this.startTime.Value -= Time.deltaTime;
                }
                else
                {
                    // Once startTime is no longer positive the action finishes, but this frame
                    // still scales the position below.
                    this.Finish();
                }
                this.bufPos = this.trans.position;
                // The owner's whole position is multiplied by startTime / timeToMaxDelta every
                // frame, so it shrinks toward the origin as startTime falls. z is then set to
                // zPos.
                this.bufPos = (this.startTime.Value / this.timeToMaxDelta.Value) * this.trans.position;
                this.bufPos.z = this.zPos.Value;
                this.trans.position = this.bufPos;
            }
            else
            {
                if (this.startTime.Value < this.timeToMaxDelta.Value)
                {
                    this.startTime.Value += Time.deltaTime;
                }
                // When the owner is within 45 degrees of the target point, as seen from the
                // origin, and within 10 units of delta × radius, it snaps there. Otherwise it
                // steps a fixed 30 units each frame toward direction × radius.
                if ((Vector2.Angle(this.trans.position, this._mousePos) <= 45f) && (Vector2.Distance(this.trans.position, this.delta * this.radius.Value) < 10f))
                {
                    this.bufPos = this.trans.position;
                    this.bufPos = this.delta * this.radius.Value;
                    this.bufPos.z = this.zPos.Value;
                    this.trans.position = this.bufPos;
                }
                else
                {
                    this.bufPos = this.trans.position;
                    this.bufPos += Vector3.Normalize((this.direction.Value * this.radius.Value) - this.trans.position) * 30f;
                    this.bufPos.z = this.zPos.Value;
                    this.trans.position = this.bufPos;
                }
            }
        }
    }
}
