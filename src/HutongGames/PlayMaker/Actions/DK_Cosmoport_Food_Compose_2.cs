/*
 * Computes one- or two-row layout positions for a group's children and appends them to an FSM
 * array. Before that, it enlarges the sprite scale in 5% steps until a row plus two sprite widths
 * covers the platform width. When there are two rows, it applies that scale to each child's first
 * child. The bottom row's y is offset by the local height of a marker inside the sample sprite,
 * the upper row sits half a sprite height up, and z rises by 10 per child. Finally the group's box
 * collider is resized to the bottom row's span.
 */
using System;
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.TransformSingle)]
	[Tooltip("Sets the Position of a Game Object. To leave any axis unchanged, set variable to 'None'.")]
	public class DK_Cosmoport_Food_Compose_2 : FsmStateAction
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

            // Requires go > child 0 > child 0 (firstChild), whose child 0 must have at least five
            // children; indices 0, 1, 2 and 4 are read as marker transforms. Index 0 is also the
            // object whose MeshFilter gives the sprite size.
            GameObject go = Fsm.GetOwnerDefaultTarget(FoodGroup);
            BoxCollider _groupBC = go.GetComponent<BoxCollider>();
            Transform parentElm = go.transform.GetChild(0);
            Transform firstChild = go.transform.GetChild(0).GetChild(0);
            Transform raw0Composition = firstChild.GetChild(0).GetChild(2);
            Transform raw1Composition = firstChild.GetChild(0).GetChild(4);

            Transform pos0Composition = firstChild.GetChild(0).GetChild(1);
            Transform pos1Composition = firstChild.GetChild(0).GetChild(0);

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

            float platFormHeigh = this._bcP.center.y;

            // heigh0Shape comes from the same object that carries the mesh and sets the bottom
            // row's y below. It is scaled by the original scale, before the loop enlarges it.
            float heigh0Shape = pos1Composition.localPosition.y * scaleFactor;
            float heigh1Shape = raw0Composition.localPosition.y * scaleFactor;
            float heigh2Shape = raw1Composition.localPosition.y * scaleFactor;
            float heigh3Shape = pos0Composition.localPosition.y * scaleFactor;



            int max = go.transform.childCount;
            float step = platFormWidth / 4;
            float start = -(platFormWidth / 2);
            float startFirst = 0;
            float startSecond = 0;
            var overallX = 0.0f;
            float childHeighP = this._childBC.size.y * scaleFactor;
            float heighP = 0.0f;
            float raw = 0.0f;

            Vector3 vrect3;

            // check for maximum sprites 
            int rawMax = 0;
            double iMax = max;

            // This first estimate uses the full child count; the loop recomputes it after iMax may
            // have been reduced to the bottom-row count.
            overallX = childWidth * (float)iMax;
            if (max > 5)
            {
                rawMax = max / 2;
                iMax = max - rawMax;
            }
            // Runs at least once and stops when (iMax + 2) × childWidth reaches platFormWidth.
            // Example: width 8, iMax 3, mesh width 1 at scale 1. Ten passes give a scale of about
            // 1.63, since 5 × 1.63 ≥ 8 while 5 × 1.55 is not. The loop ends only with a positive
            // mesh width and scale.
            do
            {
                scaleFactor = scaleFactor * 1.05f;
                childWidth = this._mf.mesh.bounds.size.x * scaleFactor;
                childHeigh = this._mf.mesh.bounds.size.y * scaleFactor;
                overallX = childWidth * (float)iMax;
            }
            while (overallX < platFormWidth - (childWidth * 2));

            int i = 0;
            // The group collider spans the first row's steps, counted from 0 as in the first version.
            overallX = 0;
            // Same split as before the loop. Here the upper row adds the enlarged sprite height to
            // the collider and lifts the collider's centre by a quarter of it.
            if (max > 5)
            {
                rawMax = max / 2;
                iMax = max - rawMax;
                childHeighP = this._childBC.size.y * scaleFactor + childHeigh;
                heighP = childHeighP / 4;
            }



            // Centres iMax slots on x 0: with step 2, 3 slots start at −2, and 4 slots start at
            // −3.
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
                // Equal rows share the start; an odd split shifts the shorter upper row half a
                // step right so it stays centred.
                startSecond = start;
            }
            else
            {
                startSecond = (float)(start + step * 0.5);
            }

            foreach (Transform childSprite in go.transform)
            {
                if (i < iMax)
                {
                    // First Round Compose
                    vrect3.x = start;
                    // The bottom row is moved down by the marker's scaled local y.
                    vrect3.y = 0 - heigh0Shape;

                    overallX = overallX + step;
                }
                else
                {
                    // Second Round Compose
                    vrect3.x = startSecond;
                    // The upper row sits half an enlarged sprite height above the origin.
                    vrect3.y = childHeigh * +0.5f;
                }

                // z counts up by 10 per child in transform order: 0, 10, 20, and so on.
                vrect3.z = raw;
                raw += 10;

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

                if (max > 5)
                {                    
                    // With two rows, the enlarged scale is set on each child's first child, with z
                    // flattened to 0.01. Single rows keep their own scale.
                    childSprite.transform.GetChild(0).localScale = new Vector3(scaleFactor, scaleFactor, 0.01f);
                }

                i++;
            }

            //**  platform resize  ** //
            _groupBC.size = new Vector3(overallX, childHeighP, 300.0f);
            // The collider width is iMax × step from the loop, 300 deep on z, and lifted by heighP
            // only when there are two rows.
            _groupBC.center = new Vector3(0, heighP, 0);


            Debug.Log(debugRawSprite + " childWidth=" + childWidth + " platFormWidth=" + platFormWidth + " step=" + step);

        }
	}
}
