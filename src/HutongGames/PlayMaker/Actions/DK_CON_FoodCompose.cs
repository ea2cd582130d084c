/*
 * Lays out the children of the owner GameObject on ten slot transforms, taken from the first ten
 * children of ComposeMask. For six, seven or eight pieces the slot order is first permuted. Piece
 * i then takes slot i - 1, shifted along x by an offset that depends on the count. The first
 * piece's image sets one scale for every image, and with SaveVectorArray set the positions are
 * appended there instead, with nothing moved, scaled or activated.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Dev_Alpha")]
    public class DK_CON_FoodCompose : FsmStateAction
    {
        [RequiredField]
        [Tooltip("The GameObject to position.")]
        public FsmOwnerDefault FoodGroup;
        public FsmGameObject ComposeMask;
        public FsmInt Count;
        [UIHint(UIHint.Variable)]
        [Tooltip("The Array Variable to use.")]
        public FsmArray SaveVectorArray;

        /// <summary>
        /// Slot transforms, refilled from the mask on each entry and then reordered. Piece i reads
        /// T[i - 1], so the group can hold at most ten children.
        /// </summary>
        Transform[] T = new Transform[10];
        Vector2 maxScale;
        public override void OnEnter()
        {
            GameObject go = Fsm.GetOwnerDefaultTarget(FoodGroup);
            var maskT = ComposeMask.Value.transform;

            for (int c = 0; c < 10; c++)
            {
                T[c] = maskT.GetChild(c);
            }

            // These are measured before the slot order changes, so they use the mask's own first,
            // second and seventh children.
            float firstPos = T[0].position.x;
            // Half the x gap between the first two slots, divided by the first slot's x scale.
            // Example: slots at x 0 and 3 with an x scale of 1.5 give (3 - 0) / 1.5 / 2 = 1.
            float length = (T[1].position.x - firstPos) / T[0].localScale.x / 2;
            maxScale = T[6].position - T[0].position;

            Count.Value = go.transform.childCount;
            // For six pieces the order becomes 0, 1, 2, 5, 6, 7, 3, 4, 8, 9, so pieces 1 to 3 take
            // slots 0 to 2 and pieces 4 to 6 take slots 5 to 7.
            if (Count.Value == 6)
            {
                var buffer = T[3];
                var bufferEx = T[4];

                T[3] = T[5];
                T[4] = T[6];
                T[5] = T[7];
                T[6] = buffer;
                T[7] = bufferEx;
            }
            else if (Count.Value == 7)
            {
                // For seven the order becomes 0, 1, 2, 3, 5, 6, 7, 4, so pieces 5 to 7 take slots
                // 5 to 7.
                var buffer = T[4];

                T[4] = T[5];
                T[5] = T[6];
                T[6] = T[7];
                T[7] = buffer;
            }
            else if (Count.Value == 8)
            {
                // For eight, slot 4 moves behind slot 8, so pieces 1 to 4 take slots 0 to 3 and
                // pieces 5 to 8 take slots 5 to 8.
                var buffer = T[4];

                T[4] = T[5];
                T[5] = T[6];
                T[6] = T[7];
                T[7] = T[8];
                T[8] = buffer;
            }
            float Yscale = 0;
            int i = 1;
            Vector3 newPos = new Vector3();
            float X = 0;
            float Y = 0;
            var len = T[1].position.x - firstPos;//длинна одной плитки колонки
            var height = T[9].position.y - T[0].position.y;

            var vLen = Count.Value;
            if (Count.Value > 5) vLen = Count.Value / 2 + 1;

            foreach (Transform t in go.transform)
            {
                var img = t.GetChild(0);
                var buffer = T[i - 1];

                if (i == 1)
                {
                    var bounds = getBounds(img.transform);
                    // Fits the first image within 1.5 times the x span and 1.8 times the y span
                    // between slots 0 and 6. Taking the smaller ratio keeps its proportions.
                    Yscale = Mathf.Min(maxScale.x * 1.5f / bounds.size.x, maxScale.y * 1.8f / bounds.size.y);
                }
                if (SaveVectorArray.IsNone)
                    img.transform.localScale = new Vector3(Yscale, Yscale, 0.01f);
                img.name = img.name.Replace("(Clone)", string.Empty);
                // Shifts along x by a number of half-gaps, centring each row on the five slots. For
                // 3 pieces the shift is 2, for 5 it is 0. For 7 pieces it is 1 for pieces 1 to 4
                // and 2 from piece 5 on.
                newPos = Vector3.right * length * ((Count.Value > 5) && ((Count.Value % 2) != 0) ? (i >= (Count.Value + 3) / 2 ? (5 - (Count.Value / 2)) : (4 - (Count.Value / 2))) : (5 - (Count.Value > 5 ? Count.Value / 2 : Count.Value)));
                newPos += Vector3.forward * i * 10;
                // Both branches add the size of the x shift to the slot's local x, whatever its
                // sign.
                if (newPos.x < 0)
                    X = buffer.localPosition.x - newPos.x;
                else
                    X = buffer.localPosition.x + newPos.x;
                if (newPos.y < 0)
                    Y = buffer.localPosition.y - newPos.y;
                else
                    Y = buffer.localPosition.y + newPos.y;

                // newPos has no y part, so Y is the slot's local y, and z is taken from the slot
                // as well.
                newPos = new Vector3(X, Y, buffer.localPosition.z);

                if (!SaveVectorArray.IsNone)
                {
                    // Appends rather than clears, so each entry adds one position per piece after
                    // what the array already holds.
                    SaveVectorArray.Resize(SaveVectorArray.Length + 1);
                    SaveVectorArray.Set(SaveVectorArray.Length - 1, newPos);
                }
                else
                {
                    t.localPosition = newPos;
                    t.gameObject.SetActive(true);
                }
                i++;
            }
            Finish();
        }

        Bounds getBounds(Transform t)
        {
            var col = t.GetComponentsInChildren<Renderer>();
            // Starts from a zero-size box at t's position, so that point is always inside the
            // result, even with no renderers.
            var b1 = new Bounds(t.transform.position, Vector3.zero);
            if (col.Length < 1)
                return b1;
            foreach (var c in col)
            {
                b1 = add(b1, c.bounds);
            }
            return b1;
        }

        /// <summary>
        /// Returns the smallest box holding both boxes, built from the per-axis minimum and maximum
        /// corners.
        /// </summary>
        Bounds add(Bounds b1, Bounds b2)
        {
            var min = new Vector3(Mathf.Min(b1.min.x, b2.min.x),
                                  Mathf.Min(b1.min.y, b2.min.y),
                                  Mathf.Min(b1.min.z, b2.min.z));
            var max = new Vector3(Mathf.Max(b1.max.x, b2.max.x),
                                  Mathf.Max(b1.max.y, b2.max.y),
                                  Mathf.Max(b1.max.z, b2.max.z));
            return new Bounds((max + min) / 2f, max - min);
        }
    }
}
