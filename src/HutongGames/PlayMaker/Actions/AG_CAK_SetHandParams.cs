/*
 * Resamples the DOTweenPath on each child of the owner, from child firstPathIndex onward, into
 * points spaced about DistanseBetweenPoint apart. It appends them end to end into the hand's
 * PathPoints array. PathPointsIndexes records where each path's points begin in that array. After
 * the last path is added, MathLength is called on the hand container and the action finishes at
 * once.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using System.Linq;
using DG.Tweening;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Caltavel_CAKE")]
    public class AG_CAK_SetHandParams : FsmStateAction
    {
        public FsmOwnerDefault owner;
        public FsmFloat DistanseBetweenPoint;
        public FsmGameObject Hand;
        public FsmInt firstPathIndex = 1;

        public override void OnEnter()
        {

            AG_CAK_Hand_PathContainer handCont = Hand.Value.GetComponent<AG_CAK_Hand_PathContainer>();
            // The hand's index list, point array and Index are reset on every entry, so data from
            // an earlier run is discarded.
            handCont.PathPointsIndexes = new System.Collections.Generic.List<int>();


            handCont.PathPoints = new Vector3[0];
            handCont.Index = 0;

            var PathContainer = base.Fsm.GetOwnerDefaultTarget(owner).transform;

            int totalCount = 0;

            for (int p = firstPathIndex.Value; p < PathContainer.childCount; p++)
            {

                // A path's start equals the previous path's start plus the previous path's point
                // count; paths giving 4 and 6 points start at 0 and 4.
                handCont.PathPointsIndexes.Add(totalCount + (handCont.PathPointsIndexes.Count == 0 ? 0 : handCont.PathPointsIndexes[handCont.PathPointsIndexes.Count - 1]));


                DOTweenPath path = PathContainer.GetChild(p).GetComponent<DOTweenPath>();
                Vector3[] points = path.tween.PathGetDrawPoints(10);
                // Curved paths measure each segment between draw points, while linear paths use
                // the path's stored waypoint lengths.
                bool lengthFix = path.pathType != PathType.Linear;
                Vector3 refPointPosition = path.transform.position;
                refPointPosition.z = 0;

                int allPoints = 0;
                var newPoints = points.ToList();
                float dist;
                for (int i = 0; i < newPoints.Count; i++)
                {
                    dist = lengthFix ? (newPoints[i] - (i > 0 ? newPoints[i - 1] : refPointPosition)).magnitude : path.path.wpLengths[i];
                    // This first pass only counts points, so the array can be sized before the
                    // second pass fills it.
                    allPoints += Mathf.CeilToInt(dist / DistanseBetweenPoint.Value);
                }
                points = new Vector3[allPoints];

                totalCount = 0;

                for (int i = 0; i < newPoints.Count; i++)
                {

                    var startPosition = i > 0 ? newPoints[i - 1] : path.transform.position;
                    var dir = newPoints[i] - startPosition;
                    var dirNormal = dir.normalized;
                    dist = lengthFix ? (newPoints[i] - (i > 0 ? newPoints[i - 1] : refPointPosition)).magnitude : path.path.wpLengths[i];

                    // With dist 2.5 and spacing 1, count is 3, giving start+1, start+2, then the
                    // exact segment end; a zero-length segment adds no points.
                    int count = Mathf.CeilToInt(dist / DistanseBetweenPoint.Value);
                    for (int j = 0; j < count; j++)
                    {
                        points[totalCount] = (j != count - 1) ? startPosition + (j + 1) * dirNormal * DistanseBetweenPoint.Value : newPoints[i];

                        totalCount++;
                    }

                }


                System.Array.Resize(ref handCont.PathPoints, handCont.PathPoints.Length + totalCount);

                for (int j = 0; j < totalCount; j++)
                {
                    // The offset is this path's start index, recorded at the top of the loop.
                    int realIndex = handCont.PathPointsIndexes[handCont.PathPointsIndexes.Count - 1] + j;
                    handCont.PathPoints[realIndex] = points[j];
                }

            }

            handCont.MathLength();

            Finish();
        }
    }
}
