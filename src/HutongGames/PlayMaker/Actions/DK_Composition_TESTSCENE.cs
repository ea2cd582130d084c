/*
 * Positions the children of one GameObject over a plate in a single pass on state entry, choosing
 * by piece count between one centred piece, a touching or squeezed row of two or three, a row of
 * four or five held 0.6 piece widths in from the plate edges, and two interleaved rows for larger
 * counts. All sizes derive from the plate's mesh bounds and from the mesh three levels under the
 * first child, scaled by the first child's and the plate parent's x scales. In the two-row layout,
 * multipliers that change after each height step damp how fast the rows rise and fall. A final
 * step sizes the object's BoxCollider from the plate mesh.
 */
using System;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.Transform)]
    [Tooltip("Sets the Position of a Game Object. To leave any axis unchanged, set variable to 'None'.")]
    public class DK_Composition_TESTSCENE : FsmStateAction
    {
        /// <summary>
        /// Parent of the pieces: its children and its BoxCollider are read directly, so it needs at
        /// least one child and that component.
        /// </summary>
        [RequiredField]
        [Tooltip("The GameObject to position.")]
        public FsmOwnerDefault gameObject;
        /// <summary>
        /// Plate object with a MeshFilter; its parent's x scale is taken as the overall layout
        /// scale.
        /// </summary>
        public FsmOwnerDefault plate2;
        /// <summary>
        /// Chooses the layout and the divisor for the spacing; the loops still move every child,
        /// whatever this count is.
        /// </summary>
        public FsmInt foodCount;


        /// <summary>
        /// Piece mesh, reached through the first descendants of the first child; only its bounds
        /// are used.
        /// </summary>
        MeshFilter _mf;
        MeshFilter _mfP;
        /// <summary>
        /// Scaled plate width, the span that the multi-piece rows are fitted to.
        /// </summary>
        float _pWidth;

        #region OnEnter

        /// <summary>
        /// Computes and applies the layout, then Finish ends the action within this same entry.
        /// </summary>
        public override void OnEnter()
        {
            DoCompose();
            Finish();

        }
        #endregion



        void DoCompose()
        {
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
            GameObject go2 = Fsm.GetOwnerDefaultTarget(plate2);

            int _foodCount = foodCount.Value;

            float _cnt = 0;

            float _cnt2 = 0;

            // Starting z and z step: pos.z adds it for each piece while it keeps falling, so later
            // pieces sit further back.
            float _fCount = -1f;

            Transform child1 = go.transform.GetChild(0);

            String GOname = go.transform.GetChild(0).gameObject.transform.name;

            Vector3 vScale = Vector3.zero;

            vScale.x = 0f;

            // The first child's x scale, used as the scale for every piece.
            float ingredientScale = go.transform.GetChild(0).gameObject.transform.localScale.x;

            float GOPlateGameScale = go2.transform.parent.gameObject.transform.localScale.x;

            _mfP = go2.GetComponent<MeshFilter>();

            float plateScale = go2.transform.localScale.x;

            float plateH = _mfP.mesh.bounds.size.y;

             // Plate height in layout units, used only for the collider centre in the two-row
             // case.
             plateH = plateH * plateScale * GOPlateGameScale;

            _pWidth = (_mfP.mesh.bounds.size.x) * plateScale*GOPlateGameScale;

            // Requires this three-level child chain, with a MeshFilter at the end.
            _mf = go.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<MeshFilter>();

            Vector3 pos = new Vector3(0, 0, 0);

            float width = _mf.mesh.bounds.size.x;

            // Piece height in layout units, recomputed when the pieces get shrunk.
            float height = _mf.mesh.bounds.size.y * ingredientScale * GOPlateGameScale;


            float After = (-(width * ingredientScale * _foodCount) / 2f) + (width * ingredientScale * 0.5f);

            float After2 = 0f;

            double ever2 = 0;
            double count = 0;

            int counting = 0;

            float dif = width*ingredientScale* _foodCount + 100;

            // Piece width in layout units; the shrinking below updates it.
            float tempScaleWidth = ingredientScale * width * GOPlateGameScale;

            BoxCollider fcol = go.GetComponent<BoxCollider>();


            // Row width at the current scale, used only when there are two or three pieces.
            dif = (tempScaleWidth * _foodCount);

            // One piece: every child is put at the same centred spot, raised by 0.3 scaled widths,
            // and the collider is rewritten on each pass.
            if (_foodCount == 1)
            {
                foreach (Transform child in go.transform)
                {

                    pos.x = 0;
                    pos.y = (width * ingredientScale) * 0.3f;
                    pos.z = _fCount;

                    child.transform.localPosition = pos;

                    _cnt += (width* ingredientScale);

                    fcol.size = new Vector3(_pWidth, _mf.mesh.bounds.size.y*ingredientScale, 150);
                    fcol.center =new Vector3 (0 , pos.y,-_fCount);
                }
            }

            if (_foodCount > 1 && _foodCount < 4)
            {
                // If the row overflows the plate, the overflow is spread evenly over the pieces.
                // Example: 3 pieces 40 wide on a 100 plate gives overflow 20 and spacing 33.33.
                // The start is then -50 + 16.67 = -33.33, so the centres are -33.33, 0, 33.33.
                if (dif>= _pWidth)
                {

                    float temp = dif-_pWidth;

                    float dis =  temp/ _foodCount ;

                    tempScaleWidth = tempScaleWidth - dis;

                    if ((_foodCount % 2) == 1)
                    {
                        After = (-(tempScaleWidth * _foodCount) / 2f) + (tempScaleWidth * 0.5f);
                    }
                    else
                    {
                        After = (-(tempScaleWidth * _foodCount) / 2f) + (tempScaleWidth * 0.5f);
                    }
                }

                else if ((_foodCount % 2) == 1)
                {
                   
                    // With no overflow the pieces keep their own width as spacing and touch: two
                    // pieces 30 wide start at -30 + 15 = -15.
                    After = (-(tempScaleWidth * _foodCount) / 2f) + (tempScaleWidth * 0.5f);
                }
                else
                {
                    After = (-(tempScaleWidth * _foodCount) / 2f) + (tempScaleWidth * 0.5f);
                }

                foreach (Transform child in go.transform)
                {
                    pos.x = After + _cnt;
                    pos.y = height / 2;
                    // z runs -1, -3 and -6 across three pieces.
                    pos.z = pos.z + _fCount;

                    child.transform.localPosition = pos;

                    _cnt += tempScaleWidth;

                    _fCount -= 1;
                }

                // Depth 50, centred on the last piece's height.
                fcol.size = new Vector3(_pWidth, _mf.mesh.bounds.size.y * ingredientScale, 50);
                fcol.center = new Vector3(0, pos.y, -1);
            }

            if (_foodCount == 4 || _foodCount == 5)
            {
                var tester = 0f;

                // Gap between neighbouring centres when the row's end centres sit 0.6 piece widths
                // inside each plate edge; five pieces 20 wide on a plate of 100 give (100 − 24) /
                // 4 = 19.
                tester = (_pWidth - (tempScaleWidth * 0.6f * 2)) / (_foodCount - 1);

                // 19 is above 0.9 × 20 = 18, so that example keeps its scale; a smaller gap
                // shrinks the scale by 10% per pass until the gap, which grows as the piece
                // narrows, is at least 0.9 of the piece width.
                if (tester < (tempScaleWidth * 0.9f))
                {
                     child1 = go.transform.GetChild(0);

                    vScale.x = child1.transform.localScale.x;

                    do
                    {
                        vScale.x = vScale.x * 0.9f;

                        tempScaleWidth = width * vScale.x * GOPlateGameScale;

                        tester = (_pWidth - (tempScaleWidth * 0.6f * 2)) / (_foodCount - 1);

                    } while (tester < (tempScaleWidth * 0.9f));

                    height = _mf.mesh.bounds.size.y * vScale.x * GOPlateGameScale;

                    // Applies the shrunk scale uniformly on x and y to each child and flattens z
                    // to 0.01.
                    foreach (Transform child in go.transform)
                    {
                        vScale.y = vScale.x;

                        vScale.z = 0.01f;

                        child.transform.localScale = vScale;
                    }
                }

                // Left end of the row: -50 + 12 = -38 in the example, giving centres -38, -19, 0,
                // 19 and 38.
                After = -(_pWidth / 2) + (tempScaleWidth * 0.6f);

                // Gaps wider than 1.3 pieces are cut by 5% per pass; the row then no longer
                // reaches the edges, so it is recentred at -gap × (count − 1) / 2 for either
                // parity.
                if (tester > (tempScaleWidth * 1.3f))
                {

                    do
                    {

                        tester = tester * 0.95f;

                    } while (tester > (tempScaleWidth * 1.3f));

                    if ((_foodCount % 2f) == 0)
                    {
                        After = (float)(-( tester * ((_foodCount) / 2f) - (tester * 0.5)));
                    }
                    else
                    {
                        After = (float)(-(tester * Math.Floor((_foodCount) / 2f)));
                    }
                }

                foreach (Transform child in go.transform)
                {
                    pos.x = After + _cnt;
                    pos.y = height / 2;
                    pos.z = pos.z + _fCount;

                    child.transform.localPosition = pos;

                    _cnt += tester;

                    // z falls by a growing step of 3: -1, -5, -12, -22 and -35.
                    _fCount -= 3;
                }

                fcol.size = new Vector3(_pWidth, _mf.mesh.bounds.size.y * ingredientScale, 150); fcol.center = new Vector3(0, pos.y, -1);
            }

            // Only the two-row layout changes these; for other counts the final collider check
            // sees 0 for heightDown.
            float heightUp = 0;
            float heightDown = 0;

            if (_foodCount > 5)
            {
                // Splits the pieces: the first floor(n/2) children go in the After row and the
                // remaining ceil(n/2) in the After2 row; eight pieces give two rows of four.
                ever2 = (int)Math.Floor((_foodCount) / 2f);
                count = (_foodCount) - ever2;

                float tbbi2 = 0f;

                // Spacing is fitted to the longer row, using the same margin, shrinking and
                // clamping rules as the four-or-five case.
                tbbi2 = (_pWidth - (tempScaleWidth * 0.6f * 2)) / (float)(count - 1f);

                if (tbbi2 < (tempScaleWidth * 0.9f))
                {
                    child1 = go.transform.GetChild(0);

                    vScale.x = child1.transform.localScale.x;

                    do
                    {
                        vScale.x = vScale.x * 0.9f;

                        tempScaleWidth = width * vScale.x * GOPlateGameScale;

                        tbbi2 = (_pWidth - (tempScaleWidth * 0.6f * 2)) / (float)(count - 1f);

                    } while (tbbi2 < (tempScaleWidth * 0.9f));

                    height = _mf.mesh.bounds.size.y * vScale.x * GOPlateGameScale;

                    foreach (Transform child in go.transform)
                    {
                        vScale.y = vScale.x;
                        vScale.z = 0.01f;

                        child.transform.localScale = vScale;
                    }
                }


                After2 = -(_pWidth / 2) + (tempScaleWidth * 0.6f);


                if (tbbi2 > (tempScaleWidth * 1.3f))
                {


                    do
                    {

                        tbbi2 = tbbi2 * 0.95f;

                    } while (tbbi2 > (tempScaleWidth * 1.3f));

                    if ((count % 2d) == 0)
                    {
                        After2 = (float)(-(tbbi2 * ((count) / 2f) - (tbbi2 * 0.5)));
                    }
                    else
                    {
                        After2 = (float)(-(tbbi2 * Math.Floor((count) / 2f)));
                    }
                }

                // Even totals shift the first row by a tenth of a piece; odd totals shift it by
                // half a gap, which puts each of its pieces between two of the longer row's.
                if (ever2 == count)
                {
                    After = After2 + (tempScaleWidth * 0.1f);
                }
                else
                {
                    After = After2 + (tbbi2 * 0.5f);
                }

                float multiplierUp = 1f;

                float multiplierDown = 1f;


                // heightUp starts 30 units down plus half a piece; the starting value of
                // heightDown is overwritten on the first piece of the first row.
                heightUp = -30 + (height / 2);
                heightDown = heightUp + height * 0.88f;
                float heightReducerFirst = height * 0.15f;
                // Initial step sizes as fractions of the piece height; the 1.5 lifters scale them
                // for each piece and are damped below.
                float heightReducerSecond = height * 0.075f;
                float heightLifterFirst = 1.5f;
                float heightLifterSecond = 1.5f;
                foreach (Transform child in go.transform)
                {

                    if (counting < ever2)
                    {
                        
                        if (height > (tempScaleWidth * 1.2f)|| height <= (tempScaleWidth * 1.2f))
                        {
                                // The first piece of the first row sits 0.55 piece heights above
                                // the starting heightUp.
                                if (multiplierDown == 1)
                                {
                                    heightDown = heightUp + height * 0.55f;
                                }

                            // Rising steps grow by the lifter, which then drops by 25%; with four
                            // pieces the heights are 0.55, 0.6625, 0.6625 and 0.5625.
                            if (multiplierDown <= Math.Ceiling((ever2 / 2f)) && multiplierDown != 1)
                                {
                                    heightReducerSecond *= heightLifterFirst;

                                    heightDown += heightReducerSecond;
                                    heightLifterFirst *= 0.75f;
                                }
                            

                                // Just past the middle, an odd row drops by its last step times
                                // the damped lifter, so it ends lower than it began: three pieces
                                // give 0.55, 0.6625 and about 0.536.
                                if (multiplierDown == Math.Ceiling((ever2 / 2f)) + 1)
                                {
                                    if ((ever2 % 2d) == 0)
                                    {
                                        heightDown = heightDown;
                                    }
                                    else
                                    {
                                        heightReducerSecond *= heightLifterFirst;
                                        heightDown -= heightReducerSecond;
                                    }
                                }
                                // Falling steps divide by the lifter and then reduce it by another
                                // 25%.
                                if (multiplierDown > Math.Ceiling((ever2 / 2f)) + 1)
                                {
                                    heightReducerSecond /= heightLifterFirst;
                                    heightDown -= heightReducerSecond;
                                    heightLifterFirst *= 0.75f;
                                }

                                multiplierDown = multiplierDown + 1;

                        }

                        pos.x = After + _cnt;
                        pos.y = heightDown;
                        pos.z = pos.z + _fCount;

                        child.transform.localPosition = pos;

                        _cnt += tbbi2;
                    }

                    else
                    {
                        if (height > (tempScaleWidth * 1.2f) || height <= (tempScaleWidth * 1.2f))
                        {
                            // The other row dips: its first step is 0.15 / 1.5 = 0.1 piece
                            // heights, and the lifter shrinks by 15% on each dip.
                            if (multiplierUp <= Math.Ceiling((count / 2f))&&multiplierUp != 1)
                            {
                                heightReducerFirst /= heightLifterSecond;

                                heightUp -= heightReducerFirst;
                                heightLifterSecond *= 0.85f;
                            }
                            if (multiplierUp == Math.Ceiling((count / 2f)) + 1)
                            {
                                if ((count % 2d) == 0)
                                {
                                    heightUp = heightUp;
                                }
                                else
                                {
                                    heightUp += heightReducerFirst;

                                }
                            }
                            // Rising steps multiply by the lifter and undo one 15% cut; four
                            // pieces give 0, -0.1, -0.1 and +0.0275 heights from the base.
                            if (multiplierUp > Math.Ceiling((count / 2f)) + 1)
                            {

                                heightReducerFirst *= heightLifterSecond;

                                heightUp += heightReducerFirst;
                                heightLifterSecond /= 0.85f;
                                
                            }
                            multiplierUp = multiplierUp + 1;
                        }

                        // After2 plus its own counter, so this row starts at the longer row's left
                        // centre.
                        pos.x = After2 + _cnt2;
                        pos.y = heightUp;
                        pos.z = pos.z + _fCount;


                        child.transform.localPosition = pos;

                        _cnt2 += (tbbi2);
                    }

                    // z keeps falling across both rows in one shared sequence.
                    _fCount -= 1;

                    counting++;
                }

                fcol.size = new Vector3(_pWidth, _mf.mesh.bounds.size.y * ingredientScale, 200);

                // The collider centre sits one scaled plate height under the last piece.
                fcol.center = new Vector3(0, pos.y - plateH, -1);
            }

            var merih = 0f;

            // Half the plate mesh height before any scaling.
            merih = _mfP.mesh.bounds.size.y / 2;

            // The collider grows by how far the top of the first row, heightDown plus half a
            // piece, rises above that half height; this block always runs and replaces every size
            // and centre set earlier.
            if ((heightDown + (height / 2)) > merih)
            {
                fcol.size = new Vector3((_mfP.mesh.bounds.size.x), (_mfP.mesh.bounds.size.y)+((heightDown + (height / 2))- merih), 200);

            }
            else
            {
                fcol.size = new Vector3((_mfP.mesh.bounds.size.x), (_mfP.mesh.bounds.size.y), 200);
            }

            fcol.center = new Vector3(0, 0, -1);
        }
    }
}
