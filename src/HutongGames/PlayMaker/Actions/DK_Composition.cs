/*
 * Places the children of one GameObject on a plate once, when the PlayMaker state is entered, with
 * a layout chosen by a piece count: one piece centred, two or three in a single centred row, four
 * or five spread between the plate edges, and more than five in two staggered, curved rows. Piece
 * and plate sizes come from mesh bounds, multiplied by the first child's x scale and the plate
 * parent's x scale. The four-or-more layouts first shrink every child in 10% steps when the pieces
 * would crowd, then space them. The object's BoxCollider is then sized from the plate mesh, and
 * made taller when pieces stand above it.
 */
using System;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.Transform)]
    [Tooltip("Sets the Position of a Game Object. To leave any axis unchanged, set variable to 'None'.")]
    public class DK_Composition : FsmStateAction
    {
        /// <summary>
        /// Object whose direct children are the pieces; it needs at least one child and a
        /// BoxCollider, since both are read without checks.
        /// </summary>
        [RequiredField]
        [Tooltip("The GameObject to position.")]
        public FsmOwnerDefault gameObject;
        /// <summary>
        /// Plate object: it must have a MeshFilter and a parent, and the parent's x scale
        /// multiplies every plate and piece size below.
        /// </summary>
        public FsmOwnerDefault plate2;
        /// <summary>
        /// Piece count that picks the layout; the spacing is computed for this count, while each
        /// loop moves every child.
        /// </summary>
        public FsmInt foodCount;


        /// <summary>
        /// Mesh found three levels under the first child; its bounds give the unscaled piece width
        /// and height for all pieces.
        /// </summary>
        MeshFilter _mf;
        MeshFilter _mfP;
        /// <summary>
        /// Plate width in layout units: plate mesh width times the plate's and its parent's x
        /// scales.
        /// </summary>
        float _pWidth;
        #region OnEnter

        /// <summary>
        /// Lays out in one pass and finishes right away, so the state continues in the same entry.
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

            // This is both the first z value and a growing step: pos.z adds it for each piece, so
            // in the row layouts later pieces sit ever further back in z.
            float _fCount = -1f;

            Transform child1 = go.transform.GetChild(0);

            String GOname = go.transform.GetChild(0).gameObject.transform.name;

            Vector3 vScale = Vector3.zero;

            vScale.x = 0f;

            // The first child's x scale stands for the scale of all pieces.
            float ingredientScale = go.transform.GetChild(0).gameObject.transform.localScale.x;

            float GOPlateGameScale = go2.transform.parent.gameObject.transform.localScale.x;

            _mfP = go2.GetComponent<MeshFilter>();

            float plateScale = go2.transform.localScale.x;

            float plateH = _mfP.mesh.bounds.size.y;

            plateH = plateH * plateScale *GOPlateGameScale;

            _pWidth = _mfP.mesh.bounds.size.x * plateScale*GOPlateGameScale;

            // Precondition: the first child has a child with a child, and that object carries a
            // MeshFilter.
            _mf = go.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<MeshFilter>();

            Vector3 pos = new Vector3(0, 0, 0);

            float width = _mf.mesh.bounds.size.x;

            float height = _mf.mesh.bounds.size.y * ingredientScale*GOPlateGameScale;

            float After = (-(width * ingredientScale * _foodCount) / 2f) + (width * ingredientScale * 0.5f);

            float After2 = 0f;

            double ever2 = 0;
            double count = 0;

            int counting = 0;

            float dif = width* ingredientScale * _foodCount + 100;

            // One piece's width in the units of _pWidth; the four-or-more branches lower it when
            // they shrink the pieces.
            float tempScaleWidth = ingredientScale * width * GOPlateGameScale;

            BoxCollider fcol = go.GetComponent<BoxCollider>();


            // Full width of a touching row, replacing the value set above; only the two-or-three
            // branch compares it with the plate.
            dif = (tempScaleWidth * _foodCount);

            // All children get the same spot, centred at x 0 and lifted by 0.3 of the scaled mesh
            // width; the collider is written on each pass with the same values.
            if (_foodCount == 1)
            {
                foreach (Transform child in go.transform)
                {

                    pos.x = 0;
                    pos.y = (width * ingredientScale) * 0.3f;
                    pos.z = _fCount;

                    child.transform.localPosition = pos;

                    _cnt += (width * ingredientScale);

                    fcol.size = new Vector3(_pWidth, _mf.mesh.bounds.size.y* ingredientScale, 150);
                    fcol.center = new Vector3(0, pos.y, -_fCount);
                }
            }

            // Two or three pieces form one row. Overflow shrinks only the spacing, not the pieces.
            // Example: 3 pieces 40 wide on a 100 plate give spacing 33.33 and centres -33.33, 0,
            // 33.33.
            if (_foodCount > 1 && _foodCount < 4)
            {

                // Cutting the spacing by overflow/count makes the spacing of all pieces add up to
                // exactly the plate width.
                if (dif >= _pWidth)
                {

                    float temp = (dif - _pWidth);

                    float dis = temp / _foodCount;

                    tempScaleWidth = (tempScaleWidth - dis);

                    if ((_foodCount % 2) == 1)
                    {
                        After = (-(tempScaleWidth * _foodCount) / 2) + (tempScaleWidth * 0.5f);
                    }
                    else
                    {
                        After = (-(tempScaleWidth * _foodCount) / 2) + (tempScaleWidth * 0.5f);
                    }
                }
                else if (_foodCount % 2 == 1)
                {
                    After = ((-(tempScaleWidth * _foodCount) / 2) + (tempScaleWidth * 0.5f));
                }
                else
                {
                    After = ((-(tempScaleWidth * _foodCount) / 2) + (tempScaleWidth * 0.5f));
                }

                foreach (Transform child in go.transform)
                {
                    pos.x = After + _cnt;
                    // Lifts each piece by half its scaled height.
                    pos.y = height/2;
                    // pos.z keeps its previous value and adds the falling _fCount, so three pieces
                    // get z -1, -3 and -6.
                    pos.z = pos.z + _fCount;

                    child.transform.localPosition = pos;

                    _cnt += tempScaleWidth;

                    _fCount -= 1;
 
                }

                // The collider spans the plate width, at the height of the last placed piece.
                fcol.size = new Vector3(_pWidth, _mf.mesh.bounds.size.y * ingredientScale, 50);
                
                fcol.center = new Vector3(0, pos.y, -1);
            }

            if (_foodCount == 4 || _foodCount == 5)
            {
                var tester  = 0f;

                // Gap between centres when the outer centres sit 0.6 piece widths in from the
                // plate edges: (plate − 1.2 × piece) / (count − 1). A plate of 100, a piece of 20
                // and four pieces give 76 / 3 = 25.33.
                tester = (_pWidth - (tempScaleWidth*0.6f * 2)) / (_foodCount - 1);



                // A gap under 0.9 piece widths starts the shrinking: each pass takes 10% off the
                // scale, which narrows the piece and widens the gap, until the gap reaches 0.9 of
                // the new width.
                if (tester < (tempScaleWidth * 0.9f))
                {
                    child1 = go.transform.GetChild(0);

                    vScale.x = child1.transform.localScale.x;

                    do
                    {
                        vScale.x = vScale.x * 0.9f;

                        tempScaleWidth = width * vScale.x * GOPlateGameScale;

                        tester = (_pWidth - (tempScaleWidth*0.6f * 2)) / (_foodCount - 1);

                    } while (tester < (tempScaleWidth * 0.9f));

                    // Height follows the new scale, so the y placement below matches the shrunk
                    // pieces.
                    height = _mf.mesh.bounds.size.y * vScale.x * GOPlateGameScale;

                    // Every child gets the same uniform x and y scale, with the z scale fixed at
                    // 0.01.
                    foreach (Transform child in go.transform)
                    {
                        vScale.y = vScale.x;

                        vScale.z = 0.01f;

                        child.transform.localScale = vScale;
                    }
                }

                // Leftmost centre when the row spans the plate; the example above gives -50 + 12 =
                // -38 and centres -38, -12.67, 12.67 and 38.
                After = -(_pWidth / 2) + (tempScaleWidth*0.6f);


                // A gap over 1.3 piece widths is cut by 5% per pass until it fits, and the row is
                // then centred on 0: both parity formulas equal -gap × (count − 1) / 2, so a gap
                // of 26 with five pieces starts at -52.
                if (tester > (tempScaleWidth * 1.3f))
                {
                    do
                    {

                        tester = tester * 0.95f;

                    } while (tester > (tempScaleWidth * 1.3f));

                    if ((_foodCount % 2f) == 0)
                    {
                        After = (float)(-(tester * ((_foodCount) / 2f) - (tester * 0.5)));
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

                    // Steps of 3 give z -1, -5, -12 and -22 for four pieces.
                    _fCount -= 3;
                }
                
                fcol.size = new Vector3(_pWidth, _mf.mesh.bounds.size.y * ingredientScale, 150);
                fcol.center = new Vector3(0, pos.y, -1);
            }

            // Both stay 0 unless there are more than five pieces, so in those cases the final
            // collider check uses only half the piece height.
            float heightUp = 0;
            float heightDown = 0;

            // The first floor(n/2) children form one row and the rest, ceil(n/2), form the other;
            // seven pieces give 3 and 4.
            if (_foodCount > 5)
            {
                ever2 = (int)Math.Floor((_foodCount) / 2f);
                count = (_foodCount) - ever2;

                float tbbi2 = 0f;

                // Spacing is computed for the longer row, with the same 0.6 edge margin, shrinking
                // and 1.3 limit as the four-or-five case.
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

                // With equal rows the first row is shifted by a tenth of a piece width; otherwise
                // it is shifted by half a gap, so its pieces fall midway between the longer row's:
                // After2 -40 and a gap of 20 give -30.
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

                // Base height of the longer row; the first piece of the other row resets
                // heightDown to this value plus 0.55 piece heights.
                heightUp = -30 + (height / 2);
                heightDown = heightUp + height * 0.88f;
                float heightReducerFirst = height * 0.15f;
                float heightReducerSecond = height * 0.08f;
                float heightLifterFirst = 1.5f;
                float heightLifterSecond = 1.5f;

                foreach (Transform child in go.transform)
                {

                    if (counting < ever2)
                    {

                        if (height > (tempScaleWidth * 1.2f) || height <= (tempScaleWidth * 1.2f))
                        {
                            // The first row bows upward: with three pieces the rise at the middle
                            // is 0.08 × 1.5 = 0.12 heights, giving 0.55, 0.67 and 0.55 heights
                            // above the starting heightUp.
                            if (multiplierDown == 1)
                            {
                                heightDown = heightUp + height * 0.55f;
                            }

                            if (multiplierDown <= Math.Ceiling((ever2 / 2f)) && multiplierDown != 1)
                            {
                                heightReducerSecond *= heightLifterFirst;

                                heightDown += heightReducerSecond;
                            }


                            // One step past the middle, an odd row removes the last rise, so the
                            // far side mirrors the near side.
                            if (multiplierDown == Math.Ceiling((ever2 / 2f)) + 1)
                            {
                                if ((ever2 % 2d) == 0)
                                {
                                    heightDown = heightDown;
                                }
                                else
                                {
                                    heightDown -= heightReducerSecond;
                                }
                            }
                            // Further along, each step is divided by 1.5 and subtracted, which
                            // lowers the row toward its end.
                            if (multiplierDown > Math.Ceiling((ever2 / 2f)) + 1)
                            {
                                heightReducerSecond /= heightLifterFirst;
                                heightDown -= heightReducerSecond;
                            }

                            multiplierDown = multiplierDown + 1;

                        }

                        pos.x = After + _cnt;
                        pos.y = heightDown;
                        pos.z = pos.z + _fCount;

                        child.transform.localPosition = pos;

                        // This row advances by the same gap as the longer row.
                        _cnt += tbbi2;
                    }

                    else
                    {
                        if (height > (tempScaleWidth * 1.2f) || height <= (tempScaleWidth * 1.2f))
                        {
                            // The longer row dips: the steps start at 0.15 / 1.5 = 0.1 heights and
                            // shrink by 1.5 toward the middle, then grow back; four pieces give 0,
                            // -0.1, -0.1 and +0.05 heights from the base.
                            if (multiplierUp <= Math.Ceiling((count / 2f)) && multiplierUp != 1)
                            {
                                heightReducerFirst /= heightLifterSecond;

                                heightUp -= heightReducerFirst;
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
                            if (multiplierUp > Math.Ceiling((count / 2f)) + 1)
                            {

                                heightReducerFirst *= heightLifterSecond;

                                heightUp += heightReducerFirst;

                            }
                            multiplierUp = multiplierUp + 1;
                        }

                        // Its own counter _cnt2 makes this row start from After2, independent of
                        // the first row.
                        pos.x = After2 + _cnt2;
                        pos.y = heightUp;
                        pos.z = pos.z + _fCount;

                        child.transform.localPosition = pos;

                        _cnt2 += (tbbi2);
                    }

                    // One z sequence runs across both rows, so each piece gets a different z.
                    _fCount -= 1;

                    counting++;
                }

                fcol.size = new Vector3(_pWidth, _mf.mesh.bounds.size.y * ingredientScale, 200);

                // The centre sits one scaled plate height below the last piece.
                fcol.center = new Vector3(0, pos.y - plateH, -1);
            }

            var merih = 0f;

            // Half the unscaled plate mesh height.
            merih = _mfP.mesh.bounds.size.y / 2;

            // If the top of the first row (heightDown plus half a piece) is above that half
            // height, the collider grows by the excess; this block runs for every count and
            // replaces the size and centre set in the branches above.
            if ((heightDown + (height / 2)) > merih)
            {
                fcol.size = new Vector3((_mfP.mesh.bounds.size.x), (_mfP.mesh.bounds.size.y) + ((heightDown + (height / 2)) - merih), 200);

            }
            else
            {
                fcol.size = new Vector3((_mfP.mesh.bounds.size.x), (_mfP.mesh.bounds.size.y), 200);
            }

            fcol.center = new Vector3(0, 0, -1);
        }
    }
}
