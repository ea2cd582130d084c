/*
 * Computes local positions for a group's children in one or two centred rows and appends one
 * Vector3 per child to an FSM array, then resizes the group's box collider to fit. It does not
 * move the children; the positions only land in the array. The spacing is a quarter of the width
 * of the parent's box collider, and the upper row's height comes from the mesh of a sample sprite
 * nested under the first child. Up to five children share one row at y 0. Above five, the first
 * max − max/2 go on the bottom row and the rest one sprite height up.
 */
using System;
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.TransformSingle)]
	[Tooltip("Sets the Position of a Game Object. To leave any axis unchanged, set variable to 'None'.")]
	public class DK_Cosmoport_Food_Compose : FsmStateAction
	{
		[RequiredField]
		[Tooltip("The GameObject to position.")]
		public FsmOwnerDefault FoodGroup;

		[RequiredField]
		[UIHint(UIHint.Variable)]
		[Tooltip("The Array Variable to use.")]
		public FsmArray vectorArray;
        private MeshFilter _mf;
        private MeshFilter _mfP;
        private BoxCollider _bcP;
        private BoxCollider _groupBC;
        private BoxCollider _childBC;

        public override void OnEnter()
		{
            DoConstruct();
			Finish();
		}

        private void DoConstruct()
        {

            // Needs the group to have a child with its own child (firstChild), two more levels
            // below that carrying a MeshFilter, and a parent with a BoxCollider. firstChild is the
            // size sample for every child.
            GameObject go = Fsm.GetOwnerDefaultTarget(FoodGroup);
            // This local, not the field of the same name, is the collider resized at the end.
            BoxCollider _groupBC = go.GetComponent<BoxCollider>();
            Transform firstChild = go.transform.GetChild(0).GetChild(0);
            Transform parent = go.transform.parent;

            string debugRawSprite = firstChild.transform.name;

            this._bcP = parent.GetComponent<BoxCollider>();

            // access to its MeshFilter > Mesh > bounds
            this._mf = firstChild.transform.GetChild(0).GetChild(0).GetComponent<MeshFilter>();
            this._childBC = firstChild.GetComponent<BoxCollider>();

            // get childSpriteSize
            float scaleFactor = firstChild.transform.localScale.x;
            float childWidth = this._mf.mesh.bounds.size.x * scaleFactor;
            float childHeigh = this._mf.mesh.bounds.size.y * scaleFactor;

            //get platformSize
            float platFormWidth = this._bcP.size.x;
            int max = go.transform.childCount;
            // Four steps span the platform: a width of 8 gives a step of 2.
            float step = platFormWidth / 4;
            float start = -(platFormWidth / 2);
            float startFirst = 0;
            float startSecond = 0;
            var overallX = 0.0f;
            float childHeighP = this._childBC.size.y * scaleFactor;
            float heighP = 0.0f;

            Vector3 vrect3;

            // check for maximum sprites 
            int rawMax = 0;
            double iMax = max;

            int i = 0;
            // Example: 7 children give rawMax 3 on the upper row and iMax 4 on the bottom. The
            // collider height gains one sprite height, and its centre rises by a quarter of the
            // new height.
            if (max > 5)
            {
                rawMax = max / 2;
                iMax = max - rawMax;
                childHeighP = this._childBC.size.y * scaleFactor + childHeigh;
                heighP = childHeighP / 4;
            }

            

            // Centres iMax slots on x 0. With step 1, 3 slots start at −1 (−1, 0, 1), and 4 slots
            // start at −1.5 (−1.5, −0.5, 0.5, 1.5).
            if (iMax % 2 != 0)
            {
                start = (float)(-(step * System.Math.Floor(iMax / 2)));
            }
            else
            {
                start = (float)(-(step * (iMax / 2)) + step * 0.5f);
            }
            // Check  if max round
            if (iMax == rawMax)
            {
                // Equal rows, such as 4 and 4 for 8 children, share the start. Otherwise the
                // shorter upper row begins half a step in, at −1.0 for 7 children, so it stays
                // centred.
                startSecond = start;
            }
            else
            {
                startSecond = (float)(start + step * 0.5);
            }

            // Children are taken in transform order, so the first iMax children fill the bottom
            // row and array order matches child order.
            foreach (Transform childSprite in go.transform)
            {
                if (i < iMax)
                {
                    // First Round Compose
                    vrect3.x = start;
                    vrect3.y = 0f;

                    // Only bottom-row children widen the collider, so the final width is iMax ×
                    // step.
                    overallX = overallX + step;
                }
                else
                {
                    // Second Round Compose
                    vrect3.x = startSecond;
                    vrect3.y = childHeigh;
                }

                vrect3.z = 0;

                // Appends after whatever the array already holds; nothing clears it, so each entry
                // into the state adds another set of positions.
                vectorArray.Resize(vectorArray.Length + 1);
                vectorArray.Set(vectorArray.Length - 1, vrect3);
                if (i < iMax)
                {
                    start += step;
                }
                else
                {
                    startSecond += step;
                }
                i++;
            }

            //**  platform resize  ** //
            _groupBC.size = new Vector3(overallX, childHeighP, 300.0f);    
            // The collider is centred at heighP, which stays 0 for a single row.
            _groupBC.center = new Vector3(0, heighP, 0);


            Debug.Log(debugRawSprite + " childWidth=" + childWidth + " platFormWidth=" + platFormWidth + " step=" + step);

        }
	}
}
