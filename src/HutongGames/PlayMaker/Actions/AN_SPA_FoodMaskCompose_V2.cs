/*
 * Scales and places a group's food items on the slots of a mask object, then bends them into a
 * curve and adjusts the group's collider and position. OnEnter lays out only while the first
 * item's world scale equals one, and reports through resize whether it did. getBounds and add
 * measure the first item to pick one scale for all items. Each item's position is a mask slot plus
 * a count-dependent horizontal shift; it is appended to vectorArray and applied. The group is
 * detached and unrotated while items are placed, then reattached, and curveChecker lowers items by
 * curveDelta.
 */
namespace HutongGames.PlayMaker.Actions
{
    using System;
    using UnityEngine;

    public class AN_SPA_FoodMaskCompose_V2 : FsmStateAction
    {
        public FsmGameObject ComposeMask;
        public FsmInt Count;
        public FsmFloat curveDelta;
        [Tooltip("The GameObject to position."), RequiredField]
        public FsmOwnerDefault FoodGroup;
        public FsmFloat localZPos;
        private Vector2 maxScale;
        public FsmBool resize;
        private Transform[] T = new Transform[10];
        [Tooltip("The Array Variable to use."), UIHint(UIHint.Variable), RequiredField]
        public FsmArray vectorArray;

        public override void Reset()
        {
            this.FoodGroup = null;
            this.vectorArray = null;
            this.curveDelta = null;
            this.ComposeMask = null;
            this.Count = null;
            // T is rebuilt with the ten slots that OnEnter fills.
            this.T = new Transform[10];
            this.maxScale = new Vector2();
        }

        public override void OnEnter()
        {
            GameObject group = base.Fsm.GetOwnerDefaultTarget(this.FoodGroup);
            Transform mask = this.ComposeMask.Value.transform;
            // The mask needs at least ten children, read in hierarchy order.
            for (int j = 0; j < 10; j++)
            {
                this.T[j] = mask.GetChild(j);
            }
            float firstX = this.T[0].position.x;
            // halfStep is half the world distance between the first two slots, divided by slot 0's
            // local x scale. It is taken before any reordering and is the unit of the horizontal
            // shift below.
            float halfStep = (this.T[1].position.x - firstX) / this.T[0].localScale.x / 2f;
            // maxScale spans slot 0 to slot 6 in world space with z dropped, and it caps the food
            // scale chosen below.
            this.maxScale = this.T[6].position - this.T[0].position;
            this.Count.Value = group.transform.childCount;
            if (group.transform.childCount == 0)
            {
                this.resize.Value = false;
                base.Finish();
            }
            else
            {
                // Unity compares the vectors with a small tolerance. When the first item's world
                // scale differs from one, resize is cleared and the items stay where they are, so
                // resize tells later states whether this entry placed anything.
                if (group.transform.GetChild(0).lossyScale != Vector3.one)
                {
                    this.resize.Value = false;
                    base.Finish();
                }
                else
                {
                    this.resize.Value = true;
                    Transform swap;
                    Transform swap2;
                    // Counts 6 to 8 reorder the slots so that items skip middle slots. Six items
                    // use slots 0, 1, 2, 5, 6 and 7; seven use 0, 1, 2, 3, 5, 6 and 7; eight use
                    // 0, 1, 2, 3, 5, 6, 7 and 8. Nine and ten items use the slots in order, and
                    // more than ten would index past T.
                    if (this.Count.Value == 6)
                    {
                        swap = this.T[3];
                        swap2 = this.T[4];
                        this.T[3] = this.T[5];
                        this.T[4] = this.T[6];
                        this.T[5] = this.T[7];
                        this.T[6] = swap;
                        this.T[7] = swap2;
                    }
                    if (this.Count.Value == 7)
                    {
                        swap = this.T[4];
                        this.T[4] = this.T[5];
                        this.T[5] = this.T[6];
                        this.T[6] = this.T[7];
                        this.T[7] = swap;
                    }
                    if (this.Count.Value == 8)
                    {
                        swap = this.T[4];
                        this.T[4] = this.T[5];
                        this.T[5] = this.T[6];
                        this.T[6] = this.T[7];
                        this.T[7] = this.T[8];
                        this.T[8] = swap;
                    }
                    float foodScale = 0f;
                    // index counts from 1, so item k takes slot T[k-1].
                    int index = 1;
                    Vector3 pos = new Vector3();
                    float posX = 0f;
                    float posY = 0f;
                    float totalWidth = 0f;
                    float totalHeight = 0f;
                    float stepX = this.T[1].position.x - firstX;
                    float stepY = this.T[9].position.y - this.T[0].position.y;
                    float foodWidth = 0f;
                    float foodHeight = 0f;
                    float lastY = 0f;
                    int rowCount = this.Count.Value;
                    if (this.Count.Value > 5)
                    {
                        rowCount = (this.Count.Value / 2) + 1;
                    }
                    // While the group is detached and unrotated, its axes match the world axes
                    // during measuring and placing. The parent is restored after the loop.
                    Transform parent = group.transform.parent;
                    group.transform.parent = null;
                    group.transform.rotation = Quaternion.Euler(Vector3.zero);
                    foreach (Transform food in group.transform)
                    {
                        Transform slot = this.T[index - 1];
                        if (index == 1)
                        {
                            Bounds firstBounds = this.getBounds(food.transform);
                            // One scale serves every item and is fitted to the first. For example,
                            // maxScale (200, 100) and a first item 100 by 50 allow 3 by width and
                            // 3.6 by height, so 3 is used.
                            foodScale = Mathf.Min(this.maxScale.x * 1.5f / firstBounds.size.x, this.maxScale.y * 1.8f / firstBounds.size.y);
                        }
                        food.transform.localScale = new Vector3(foodScale, foodScale, 0.01f);
                        food.gameObject.SetActive(true);
                        // The shift is counted in half-steps. Up to five items shift by 5 - count,
                        // so three items move two half-steps. More than five shift by 5 - count/2,
                        // except that with an odd count items before (count+3)/2 shift one less,
                        // so seven items give 1 for items 1 to 4 and 2 for items 5 to 7. The
                        // forward part is replaced when z is set.
                        pos = (((Vector3.right * halfStep) * ((this.Count.Value > 5) ? (((this.Count.Value % 2) != 0) ? ((index >= ((this.Count.Value + 3) / 2)) ? (5 - (this.Count.Value / 2)) : (4 - (this.Count.Value / 2))) : (5 - (this.Count.Value / 2))) : (5 - this.Count.Value))) + ((Vector3.forward * index) * 10f));
                        // Both branches add the shift's size, so posX is the slot's x plus
                        // |pos.x|. pos.y is always zero here, so posY is the slot's y.
                        if (pos.x < 0f)
                        {
                            posX = slot.localPosition.x - pos.x;
                        }
                        else
                        {
                            posX = slot.localPosition.x + pos.x;
                        }
                        if (pos.y < 0f)
                        {
                            posY = slot.localPosition.y - pos.y;
                        }
                        else
                        {
                            posY = slot.localPosition.y + pos.y;
                        }
                        // z moves from localZPos in steps of 8. With six items, items 1 and 2
                        // (below count/2 = 3) get -40 and -32, and items 3 to 6 get 24, 32, 40 and
                        // 48. Fewer than six items rise by 8 per item.
                        if (group.transform.childCount < 6)
                        {
                            pos.z = this.localZPos.Value + (index * 8);
                        }
                        else if (index < (group.transform.childCount / 2))
                        {
                            pos.z = this.localZPos.Value - ((group.transform.childCount - index) * 8);
                        }
                        else
                        {
                            pos.z = this.localZPos.Value + (index * 8);
                        }
                        pos = new Vector3(posX, posY, pos.z);
                        // Each position is appended after what vectorArray already holds, so the
                        // array keeps growing across entries.
                        this.vectorArray.Resize(this.vectorArray.Length + 1);
                        this.vectorArray.Set(this.vectorArray.Length - 1, pos);
                        food.transform.localPosition = pos;
                        food.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
                        // Each item needs a BoxCollider and a first grandchild carrying a
                        // MeshFilter. The collider size times foodScale gives the width and
                        // height.
                        Bounds bounds = food.GetChild(0).GetChild(0).GetComponent<MeshFilter>().mesh.bounds;
                        foodWidth = bounds.size.x * foodScale;
                        foodWidth = food.GetComponent<BoxCollider>().size.x * foodScale;
                        foodHeight = food.GetComponent<BoxCollider>().size.y * foodScale;
                        if (index == 1)
                        {
                            totalWidth += foodWidth;
                        }
                        else if (index <= (rowCount))
                        {
                            totalWidth += Math.Abs(foodWidth - (foodWidth - stepX));
                        }
                        lastY = posY;
                        totalHeight = foodHeight;
                        if (this.Count.Value > 5)
                        {
                            totalHeight = foodHeight + Math.Abs(foodHeight - (foodHeight - stepY));
                            lastY = 0f;
                        }
                        index++;
                    }
                    group.transform.localScale = Vector3.one;
                    // Reattaching keeps the world scale of one, so localScale.x then reads the
                    // inverse of the parent's scale: 2 under an unrotated parent scaled 0.5.
                    group.transform.parent = parent;
                    group.transform.rotation = Quaternion.Euler(Vector3.zero);
                    float groupScale = group.transform.localScale.x;
                    // The group must carry a BoxCollider2D.
                    BoxCollider2D collider = group.GetComponent<BoxCollider2D>();
                    group.transform.localPosition = Vector3.zero;
                    collider.offset = new Vector2(0f, 180f);
                    // The group's local scale picks the adjustment. Above 1.5 the group drops 260
                    // with collider offset (0, 145). Above 1.1 it drops 70 with offset (0, 100)
                    // and spreads items by 1.05 in x. Otherwise it stays at the origin with offset
                    // (0, 180) and a 1.15 spread. A scale of 1.3 takes the middle case.
                    if (groupScale > 1.5f)
                    {
                        collider.offset = new Vector2(0f, 145f);
                        group.transform.localPosition = new Vector3(group.transform.localPosition.x, group.transform.localPosition.y - 260f, group.transform.localPosition.z);
                    }
                    else if (groupScale > 1.1f)
                    {
                        collider.offset = new Vector2(0f, 100f);
                        group.transform.localPosition = new Vector3(group.transform.localPosition.x, group.transform.localPosition.y - 70f, group.transform.localPosition.z);
                        foreach (Transform child in group.transform)
                        {
                            child.transform.localPosition = new Vector3(child.transform.localPosition.x * 1.05f, child.transform.localPosition.y, child.transform.localPosition.z);
                        }
                    }
                    else
                    {
                        foreach (Transform child in group.transform)
                        {
                            child.transform.localPosition = new Vector3(child.transform.localPosition.x * 1.15f, child.transform.localPosition.y, child.transform.localPosition.z);
                        }
                    }
                    // The curve is applied after the spread and shifts world y, so the drop is in
                    // world units whatever the group's scale.
                    this.curveChecker(this.curveDelta.Value, group.transform);
                    // Dividing by the group's x scale means a scale of 2 halves the collider size
                    // on each run that reaches this line.
                    collider.size = collider.size / group.transform.localScale.x;
                    base.Finish();
                }
            }
        }

        private Bounds getBounds(Transform t)
        {
            Renderer[] renderers = t.GetComponentsInChildren<Renderer>();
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
        private Bounds add(Bounds b1, Bounds b2)
        {
            Vector3 min = new Vector3(Mathf.Min(b1.min.x, b2.min.x), Mathf.Min(b1.min.y, b2.min.y), Mathf.Min(b1.min.z, b2.min.z));
            Vector3 max = new Vector3(Mathf.Max(b1.max.x, b2.max.x), Mathf.Max(b1.max.y, b2.max.y), Mathf.Max(b1.max.z, b2.max.z));
            return new Bounds((max + min) / 2f, max - min);
        }

        /// <summary>
        /// Lowers items symmetrically from both ends by curveDelta times (count/2 - i), so the outer
        /// items drop more; for more than five items both rows are handled, working from their
        /// ends.
        /// </summary>
        private void curveChecker(float curveDelta, Transform trans)
        {
            // Two or fewer items stay level.
            if (trans.childCount > 2)
            {
                int count = trans.childCount;
                for (int i = 0; i < count; i++)
                {
                    // In one row the loop stops when i reaches the middle item, which never moves.
                    // Five items lower 0 and 4 by 2·curveDelta, and 1 and 3 by curveDelta.
                    if ((i == ((count - i) - 1)) && (count < 6))
                    {
                        break;
                    }
                    // Four items stop after one pass: items 0 and 3 drop by 2·curveDelta, and the
                    // inner pair stays level.
                    if ((i == 1) && (count == 4))
                    {
                        break;
                    }
                    Vector3 position = trans.GetChild(i).position;
                    position.y -= curveDelta * (count / 2 - i);
                    trans.GetChild(i).position = position;
                    if (trans.childCount == 4)
                    {
                        Debug.Log(i + " 444 " + curveDelta * (count / 2 - i));
                    }
                    position = trans.GetChild((count - i) - 1).position;
                    position.y -= curveDelta * (count / 2 - i);
                    // For nine items the second pass raises this item back by 2·curveDelta,
                    // leaving a drop of curveDelta instead of 3·curveDelta.
                    if ((count == 9) && (i == 1))
                    {
                        position.y += curveDelta * 2f;
                    }
                    trans.GetChild((count - i) - 1).position = position;
                    if (count > 5)
                    {
                        // With two rows, each pass also lowers child (count-1)/2 - i and child
                        // ceil(count/2) + i, skipping either one when it is a child already moved.
                        // Six items drop children 0, 5, 2 and 3 by 3·curveDelta on pass 0, and
                        // children 1 and 4 by 2·curveDelta on pass 1.
                        if (i != (((count - 1) / 2) - i))
                        {
                            position = trans.GetChild(((count - 1) / 2) - i).position;
                            position.y -= curveDelta * (count / 2 - i);
                            trans.GetChild(((count - 1) / 2) - i).position = position;
                        }
                        if ((count - i) - 1 != (Mathf.CeilToInt(count / 2f) + i))
                        {
                            position = trans.GetChild(Mathf.CeilToInt(count / 2f) + i).position;
                            position.y -= curveDelta * (count / 2 - i);
                            if ((count == 9) && (i == 1))
                            {
                                position.y += curveDelta * 2f;
                            }
                            trans.GetChild(Mathf.CeilToInt(count / 2f) + i).position = position;
                        }
                        // For two rows, stop after floor((count-1)/4)+1 passes; for example, count 9
                        // gives passes 0, 1 and 2.
                        if (Mathf.Floor((count - 1) / 4) <= i)
                        {
                            return;
                        }
                    }
                }
            }
        }
    }
}
