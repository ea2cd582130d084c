/*
 * Snaps up to four objects into the corners of the main camera's orthographic view. Half-height
 * comes from orthographicSize, and half-width is that times aspect. Each object is placed so its
 * BoxCollider, scaled by localScale.x, fits inside its corner, moved inward by its own indent.
 * Positions are written once as localPosition, so they are relative to each object's parent.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("FF2_Alex")]
    public class RZ_PositionGUIElements : FsmStateAction
    {
        /// <summary>
        /// leftTop defaults to the owner; the other three need a specified object, and any corner
        /// whose object does not resolve is skipped.
        /// </summary>
        [ActionSection("Left top element")]
        public FsmOwnerDefault leftTop = new FsmOwnerDefault() { OwnerOption = OwnerDefaultOption.UseOwner };
        /// <summary>
        /// The indent moves the element inward from both of its edges, in the same units as
        /// orthographicSize.
        /// </summary>
        public FsmFloat         leftTopIndent = new FsmFloat { UseVariable = true };

        [ActionSection("Right top element")]
        public FsmOwnerDefault rightTop = new FsmOwnerDefault() { OwnerOption = OwnerDefaultOption.SpecifyGameObject };
        public FsmFloat         rightTopIndent = new FsmFloat { UseVariable = true };

        [ActionSection("Left bottom element")]
        public FsmOwnerDefault leftBottom = new FsmOwnerDefault() { OwnerOption = OwnerDefaultOption.SpecifyGameObject };
        public FsmFloat         leftBottomIndent = new FsmFloat { UseVariable = true };

        [ActionSection("Right bottom element")]
        public FsmOwnerDefault rightBottom = new FsmOwnerDefault() { OwnerOption = OwnerDefaultOption.SpecifyGameObject };
        public FsmFloat         rightBottomIndent = new FsmFloat { UseVariable = true };

        GameObject _leftTop;
        GameObject _rightTop;
        GameObject _leftBottom;
        GameObject _rightBottom;

        float _ortSize;
        float _height;
        float _aspect;
        float _width;

        Vector3 _leftTopColliderSize;
        Vector3 _rightTopColliderSize;
        Vector3 _leftBottomColliderSize;
        Vector3 _rightBottomColliderSize;

        public override void Reset()
        {
            leftTopIndent = new FsmFloat { UseVariable = true };
            rightTopIndent = new FsmFloat { UseVariable = true };
            leftBottomIndent = new FsmFloat { UseVariable = true };
            rightBottomIndent = new FsmFloat { UseVariable = true };

            leftTop = new FsmOwnerDefault() { OwnerOption = OwnerDefaultOption.UseOwner };
			rightTop = new FsmOwnerDefault() { OwnerOption = OwnerDefaultOption.SpecifyGameObject };
            leftBottom = new FsmOwnerDefault() { OwnerOption = OwnerDefaultOption.SpecifyGameObject };
            rightBottom = new FsmOwnerDefault() { OwnerOption = OwnerDefaultOption.SpecifyGameObject };
        }

        public override void OnEnter()
        {
            //camera size
            _height = Camera.main.orthographicSize;
            _aspect = Camera.main.aspect;
            _width = _height * _aspect;

            if(leftTop != null)
            {
                _leftTop = Fsm.GetOwnerDefaultTarget(leftTop);
                if(_leftTop != null)
                {
                    // Each target needs a BoxCollider. Its size is scaled by localScale.x on every
                    // axis, so the object is treated as uniformly scaled.
                    _leftTopColliderSize = _leftTop.GetComponent<BoxCollider>().size * _leftTop.transform.localScale.x;
                    // With _width 8, _height 5, a 2 by 1 collider at scale 1 and indent 0.5, the
                    // centre lands at (-8 + 1 + 0.5, 5 - 0.5 - 0.5) = (-6.5, 4).
                    _leftTop.transform.localPosition = new Vector3(-_width + _leftTopColliderSize.x / 2f + leftTopIndent.Value, _height - _leftTopColliderSize.y / 2f - leftTopIndent.Value, 0);
                }
            }

            if(rightTop != null)
            {
                _rightTop = Fsm.GetOwnerDefaultTarget(rightTop);
                if(_rightTop != null)
                {
                    _rightTopColliderSize = _rightTop.GetComponent<BoxCollider>().size * _rightTop.transform.localScale.x;
                    // Right side mirrors x: the centre sits half a width plus the indent left of
                    // _width.
                    _rightTop.transform.localPosition = new Vector3(_width - _rightTopColliderSize.x / 2f - rightTopIndent.Value, _height - _rightTopColliderSize.y / 2f - rightTopIndent.Value, 0);
                }
            }

            if(leftBottom != null)
            {
                _leftBottom = Fsm.GetOwnerDefaultTarget(leftBottom);
                if(_leftBottom != null)
                {
                    _leftBottomColliderSize = _leftBottom.GetComponent<BoxCollider>().size * _leftBottom.transform.localScale.x;
                    // Bottom side mirrors y: the centre sits half a height plus the indent above
                    // -_height.
                    _leftBottom.transform.localPosition = new Vector3(-_width + _leftBottomColliderSize.x / 2f + leftBottomIndent.Value, -_height + _leftBottomColliderSize.y / 2f + leftBottomIndent.Value, 0);
                }
            }

            if(rightBottom != null)
            {
                _rightBottom = Fsm.GetOwnerDefaultTarget(rightBottom);
                if(_rightBottom != null)
                {
                    _rightBottomColliderSize = _rightBottom.GetComponent<BoxCollider>().size * _rightBottom.transform.localScale.x;
                    _rightBottom.transform.localPosition = new Vector3(_width - _rightBottomColliderSize.x / 2f - rightBottomIndent.Value, -_height + _rightBottomColliderSize.y / 2f + rightBottomIndent.Value, 0);
                }
            }

            // Runs only on entry, so later changes to the camera's size or aspect do not move the
            // elements.
            Finish();
        }
    }

}
