/*
 * Lays out a group's food items on one or two arcs around the group origin each time the state is
 * entered, and writes the child count to Count. OnEnter measures the first item through getBounds
 * and add. If that item is wider than minSizeToChangeAngle, the arc angles are widened; otherwise
 * every item is drawn larger. Each child is then placed by turning an up vector with RotateV2 and
 * scaling it by distance or distanceSecond. The angles are shared FSM variables, so OnEnter
 * changes them while placing and writes the entry values back before finishing.
 */
namespace HutongGames.PlayMaker.Actions
{
    using System;
    using UnityEngine;

    [ActionCategory("Caltavel_VESY")]
    public class AN_SPA_FoodMaskCompose : FsmStateAction
    {
        public FsmFloat angle;
        public FsmFloat angleDeltaChanger;
        public FsmFloat angleSecond;
        public FsmGameObject ComposeMask;
        public FsmInt Count;
        public FsmFloat distance;
        public FsmFloat distanceSecond;
        [RequiredField, Tooltip("The GameObject to position.")]
        public FsmOwnerDefault FoodGroup;
        public FsmFloat localZPos;
        public FsmFloat minSizeToChangeAngle;
        private Vector2 maxScale;
        public FsmFloat scale;
        private Transform[] T;
        [Tooltip("The Array Variable to use."), UIHint(UIHint.Variable), RequiredField]
        public FsmArray vectorArray;

        public override void OnEnter()
        {
            GameObject group = base.Fsm.GetOwnerDefaultTarget(this.FoodGroup);
            Transform mask = this.ComposeMask.Value.transform;
            bool smallFood = false;
            float angleAtEntry = this.angle.Value, angleSecondAtEntry = this.angleSecond.Value;
            // T takes the mask's children in hierarchy order. The mask needs at least two
            // children, and the reordering for six to eight items reads slots up to index 8.
            this.T = new Transform[mask.childCount];
            for (int j = 0; j < mask.childCount; j++)
            {
                this.T[j] = mask.GetChild(j);
            }
            float firstX = this.T[0].position.x;
            float halfStep = (this.T[1].position.x - firstX) / this.T[0].localScale.x / 2f;
            float stepX = this.T[1].position.x - firstX;
            float stepY = this.T[this.T.Length - 1].position.y - this.T[0].position.y;
            this.maxScale = this.T[this.T.Length - 1].position - this.T[0].position;
            int index = 0;
            this.Count.Value = group.transform.childCount;
            int rowCount = this.Count.Value;
            if (this.Count.Value > 5)
            {
                Transform swap;
                Transform swap2;
                switch (this.Count.Value)
                {
                    case 6:
                        swap = this.T[3];
                        swap2 = this.T[4];
                        this.T[3] = this.T[5];
                        this.T[4] = this.T[6];
                        this.T[5] = this.T[7];
                        this.T[6] = swap;
                        this.T[7] = swap2;
                        break;

                    case 7:
                        swap = this.T[4];
                        this.T[4] = this.T[5];
                        this.T[5] = this.T[6];
                        this.T[6] = this.T[7];
                        this.T[7] = swap;
                        break;

                    case 8:
                        swap = this.T[4];
                        this.T[4] = this.T[5];
                        this.T[5] = this.T[6];
                        this.T[6] = this.T[7];
                        this.T[7] = this.T[8];
                        this.T[8] = swap;
                        break;
                }
                rowCount = (this.Count.Value / 2) + 1;
            }
            if (this.Count.Value == 0)
            {
                base.Finish();
            }
            if (group.transform.childCount != 0)
            {
                // Only the first child is measured, so its width sets the angles and the scale for
                // the whole group. Food no wider than the threshold keeps the base angles and is
                // drawn 1.15 times larger.
                Bounds bounds = this.getBounds(group.transform.GetChild(0));
                if (this.minSizeToChangeAngle.Value < bounds.size.x)
                {
                    // Wider food widens both arcs. For example, a width of 120, a threshold of 100
                    // and a changer of 10 give a shift of 2, so angle grows by 1.9 and angleSecond
                    // by 1.8 for this layout.
                    float angleShift = (bounds.size.x - this.minSizeToChangeAngle.Value) / this.angleDeltaChanger.Value;
                    this.angle.Value += 0.95f * angleShift;
                    this.angleSecond.Value += 0.9f * angleShift;
                }
                else
                {
                    smallFood = true;
                }
            }
            foreach (Transform child in group.transform)
            {
                // Flipping the sign on every item makes consecutive items alternate sides of the
                // vertical axis; both angles are restored after the loop.
                this.angle.Value = -this.angle.Value;
                this.angleSecond.Value = -this.angleSecond.Value;
                // RotateV2 returns a Vector2, so each placement below leaves z at zero until the
                // depth step sets it.
                Vector3 pos = Vector3.zero ;
                if (group.transform.childCount < 6)
                {
                    // With an odd count the multiplier (index+1)/2 runs 0, 1, 1, 2, 2. Item 0
                    // therefore points straight up and the rest pair off as mirror images, so an
                    // angle of 20 gives 0, 20, -20, 40 and -40 degrees.
                    if ((group.transform.childCount % 2) != 0)
                    {
                        pos = this.RotateV2(Vector3.up, ((index + 1) / 2) * this.angle.Value) * this.distanceSecond.Value;
                    }
                    else
                    {
                        // With an even count no item is centred. The inner pair uses the angle
                        // divided by 1.5, and later pairs use 2 and 3 times it, so four items at
                        // angle 30 get -20, 20, -60 and 60 degrees.
                        if (index <= 1)
                        {
                            pos = this.RotateV2(Vector3.up, ((index / 2) + 1) * this.angle.Value / 1.5f) * this.distanceSecond.Value;
                        }
                        else
                        {
                            pos = this.RotateV2(Vector3.up, ((index / 2) + 1) * this.angle.Value) * this.distanceSecond.Value;
                        }
                    }
                }
                else if (index < (group.transform.childCount / 2))
                {
                    // From six items on, the first childCount/2 items sit on the arc at distance
                    // using angle, and the rest sit on the arc at distanceSecond using
                    // angleSecond. Counts 6, 7 and 10 centre one first-arc item. Other counts pull
                    // the inner pair in by 1.65 × 1.4 and the outer items by 1.4.
                    if (((group.transform.childCount == 6) || (group.transform.childCount == 7)) || (group.transform.childCount == 10))
                    {
                        pos = this.RotateV2(Vector3.up, ((index + 1) / 2) * this.angle.Value) * this.distance.Value;
                    }
                    else
                    {
                        if (index <= 1)
                        {
                            pos = this.RotateV2(Vector3.up, ((index / 2) + 1) * this.angle.Value / 1.65f / 1.4f) * this.distance.Value;
                        }
                        else
                        {
                            pos = this.RotateV2(Vector3.up, ((index / 2) + 1) * this.angle.Value / 1.4f) * this.distance.Value;
                        }
                    }
                }
                else if (((group.transform.childCount == 6) || (group.transform.childCount == 9)) || (group.transform.childCount == 10))
                {
                    // On the second arc the offset index - childCount/2 restarts from 0. Counts 6,
                    // 9 and 10 centre one item there, and other counts divide the inner pair's
                    // angle by 1.55. The sign keeps alternating from the first arc rather than
                    // restarting.
                    pos = this.RotateV2(Vector3.up, (((index - (group.transform.childCount / 2)) + 1) / 2) * this.angleSecond.Value) * this.distanceSecond.Value;
                }
                else if ((index - (group.transform.childCount / 2)) <= 1)
                {
                    pos = this.RotateV2(Vector3.up, (((index - (group.transform.childCount / 2)) / 2) + 1) * this.angleSecond.Value / 1.55f) * this.distanceSecond.Value;
                }
                else
                {
                    pos = this.RotateV2(Vector3.up, (((index - (group.transform.childCount / 2)) / 2) + 1) * this.angleSecond.Value) * this.distanceSecond.Value;
                }
                // z moves from localZPos in steps of 8 per index. A single arc rises with each
                // index, while two arcs put the first half above localZPos and the second half
                // below it. Six items get 48, 40 and 32, then -24, -32 and -40.
                if (group.transform.childCount < 6)
                {
                    pos.z = this.localZPos.Value + (index * 8);
                }
                else if (index < (group.transform.childCount / 2))
                {
                    pos.z = this.localZPos.Value + ((group.transform.childCount - index) * 8);
                }
                else
                {
                    pos.z = this.localZPos.Value - (index * 8);
                }
                child.localPosition = pos;
                if (smallFood)
                {
                    child.localScale = new Vector3(this.scale.Value * 1.15f, this.scale.Value * 1.15f, 0.01f);
                }
                else
                {
                    child.localScale = new Vector3(this.scale.Value, this.scale.Value, 0.01f);
                }
                child.gameObject.SetActive(true);
                index++;
            }
            // The widened angles hold for this layout only, so each entry starts from the same
            // angles.
            this.angle.Value = angleAtEntry;
            this.angleSecond.Value = angleSecondAtEntry;
            base.Finish();
        }

        /// <summary>
        /// Turns p clockwise by angle degrees in the XY plane, so Vector3.up at 30 becomes (0.5,
        /// 0.866). The Vector2 result drops z.
        /// </summary>
        private Vector2 RotateV2(Vector3 p, float angle)
        {
            float sin = Mathf.Sin((angle * Mathf.PI) / 180f);
            float cos = Mathf.Cos((angle * Mathf.PI) / 180f);
            return new Vector3(((p.x * cos) + (p.y * sin)), ((-p.x * sin) + (p.y * cos)), p.z);
        }

        /// <summary>
        /// Unions the world bounds of every MeshRenderer on t and its children, starting from a
        /// zero-size box at t's position so the pivot is always inside. With no renderers the size
        /// is zero, which counts as small food unless minSizeToChangeAngle is negative.
        /// </summary>
        private Bounds getBounds(Transform t)
        {
            MeshRenderer[] renderers = t.GetComponentsInChildren<MeshRenderer>();
            Bounds bounds = new Bounds(t.position, Vector3.zero);
            if (renderers.Length >= 1)
            {
                foreach (Renderer renderer in renderers)
                {
                    bounds = this.add(bounds, renderer.bounds);
                }
            }
            return bounds;
        }
        /// <summary>
        /// Builds the smallest box holding both inputs from the per-axis minima and maxima.
        /// </summary>
        private Bounds add(Bounds b1, Bounds b2)
        {
            Vector3 min = new Vector3(Mathf.Min(b1.min.x, b2.min.x), Mathf.Min(b1.min.y, b2.min.y), Mathf.Min(b1.min.z, b2.min.z));
            Vector3 max = new Vector3(Mathf.Max(b1.max.x, b2.max.x), Mathf.Max(b1.max.y, b2.max.y), Mathf.Max(b1.max.z, b2.max.z));
            return new Bounds((max + min) / 2f, max - min);
        }
    }
}
