/*
 * Lets the player trace a DOTween path by dragging, spawning copies of an object along it. OnEnter
 * samples the path, and CorrectPath resamples it into evenly spaced points. On each OnUpdate,
 * RangeTo measures the pointer's distance from the path near the last reached point. A pointer far
 * enough ahead spawns a new object, placed on the path itself in PerfectMode. Leaving the zone or
 * releasing the button ends the action with DrawingFinished when the end is near, and with
 * MaskLeaved otherwise.
 */
using UnityEngine;
using System;
using System.Linq;
using HutongGames.PlayMaker;
using DG.Tweening;


namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Jordan_CAKE")]
    public class AG_CAK_Drawing : FsmStateAction
    {
		public FsmFloat DistanceForSpawningObj;
		public FsmFloat DistanceForDrawingZone;
		public FsmFloat DistanceForSpawningZone;
		/// <summary>
		/// Caps how many points ahead RangeTo and NewPos search, and how near the end counts as
		/// finishing.
		/// </summary>
		public FsmInt MaxPointsJump = 15;
		public FsmFloat FinishDragDistance = 0.8f;
		public FsmFloat FinishMouseUpDistance = 1.5f;
		[Tooltip("maxDistance between points = distForSpawnObj / this")]
		public FsmFloat PointMultiplier;
		public FsmEvent MaskLeaved;
		public FsmEvent DrawingFinished;
		public FsmFloat CurrZPosForObj;
		public FsmFloat RotateAngle;
		public FsmGameObject SpawningObj;
		public FsmGameObject Hand;
		public FsmBool RandomRotate;
		public FsmBool DebudMode;
		public FsmBool PerfectMode;
		DOTweenPath dtp;
		// post processed waypoints
		private Vector3[] fwps;
		private int CurrPosIndex;
		private int LastWaypointIndex;
		private Transform own;
		public FsmOwnerDefault DrawingPathParent;
		private float d;
		private float s;
		private AG_CAK_Hand_PathContainer HandPC;
		private Vector3 MousePos;
		private Vector3 lastObjPos;
		private Vector3 lastPossiblePos;

		public override void OnEnter()
        {
			own = Fsm.GetOwnerDefaultTarget(DrawingPathParent).transform;
			dtp = own.GetComponent<DOTweenPath>();
			fwps = dtp.tween.PathGetDrawPoints(10);
			CorrectPath();
			d = DistanceForDrawingZone.Value;
			s = DistanceForSpawningZone.Value;
			if(own.childCount==0)
			{
				SpawnInPoint(own.position);
				if(DebudMode.Value)
					foreach(var p in fwps)
					{
						var gm = GameObject.CreatePrimitive(PrimitiveType.Cube);
						gm.transform.position = p;
						gm.transform.localScale*=5;
					}
			}
			// Starts from the point closest to the last spawned object, so existing children
			// continue an earlier stroke.
			RangeTo(own.GetChild(own.childCount - 1).position, out LastWaypointIndex);
			// Finish target just past the path's end, half a spawn distance further along the last
			// segment.
			lastPossiblePos = fwps[fwps.Length - 1] + (fwps[fwps.Length - 1] - fwps[fwps.Length - 2]).normalized*DistanceForSpawningObj.Value/2;
			lastPossiblePos.z = 0;
		}

		void CorrectPath()
		{
			var mult = PointMultiplier.Value;
			var isLinear = dtp.pathType==PathType.Linear;
			var OwnPos = own.transform.position;
			OwnPos.z = 0;
			int correctedLength = 0;
			var fwpalist = fwps.ToList();
			float distTopPrev;
			for(int i = 0; i < fwpalist.Count; i++)
			{
				distTopPrev = !isLinear? (fwpalist[i] - (i>0?fwpalist[i-1]:OwnPos)).magnitude : dtp.path.wpLengths[i];
				// Each segment gets ceil(length * mult / spawn distance) points: a segment 1.1
				// long with spawn distance 0.5 and mult 2 gets 5.
				correctedLength+=Mathf.CeilToInt(distTopPrev*mult/DistanceForSpawningObj.Value);
			}
			fwps = new Vector3[correctedLength];
			int index = 0;
			Vector3 point1, norm;
			for(int p = 0; p < fwpalist.Count; p++)
			{
				point1 = p>0?fwpalist[p-1]:own.transform.position;
				norm = (fwpalist[p] - point1).normalized;
				distTopPrev = !isLinear? (fwpalist[p] - (p>0?fwpalist[p-1]:OwnPos)).magnitude : dtp.path.wpLengths[p];
				var cnt = Mathf.CeilToInt( distTopPrev*mult/DistanceForSpawningObj.Value);
				for(int i = 0; i < cnt; i++, index++)
				{
					// Points step spawn distance / mult along the segment, with the last landing
					// on the original point: 0.25, 0.5, 0.75, 1.0, 1.1.
					fwps[index] = i==cnt-1? fwpalist[p] : point1+norm*DistanceForSpawningObj.Value*(i+1)/mult;
				}
			}
			if(	Hand.Value!=null)
			{
				HandPC = Hand.Value.GetComponent<AG_CAK_Hand_PathContainer>();
			}
		}

		public override void OnUpdate()
        {
			MousePos = Camera.main.ScreenToWorldPoint(InputMT.mousePosition);
			MousePos.z = 0;
			var lastPos = (own.childCount > 0? own.GetChild(own.childCount - 1) : own).position;
			lastPos.z = 0;
			var possibleDist = (lastPos-lastPossiblePos).magnitude;
			if (RangeTo(MousePos, out CurrPosIndex) <= d  && !InputMT.GetMouseButtonUp(0))			
			{
				lastPos = own.GetChild(own.childCount - 1).position;
				lastPos.z = 0;
				// Spawns only for points ahead of the last reached one, and only once the pointer
				// is a full spawn distance from the newest object.
				if (CurrPosIndex > LastWaypointIndex)
				{
					if ((lastPos - MousePos).magnitude > DistanceForSpawningObj.Value)
					{
						SpawnInPoint(PerfectMode.Value? NewPos(MousePos, out CurrPosIndex) : MousePos);
						lastPos = (own.childCount > 0? own.GetChild(own.childCount - 1) : own).position;
						lastPos.z = 0;
						possibleDist = (lastPos-lastPossiblePos).magnitude;
						LastWaypointIndex = CurrPosIndex;
						// Finishes mid-drag when within MaxPointsJump points of the end and, with
						// spawn distance 0.5 and FinishDragDistance 0.8, within 0.4 of the finish
						// target; reaching the last three points also finishes.
						if ((LastWaypointIndex > fwps.Length - MaxPointsJump.Value && possibleDist<DistanceForSpawningObj.Value*FinishDragDistance.Value) || LastWaypointIndex > fwps.Length - 4)
						{
							if(HandPC!=null)
								HandPC.Index = 0;
							Fsm.Event(DrawingFinished);
							Finish();
						}
					}
				}
			}
			else
			{
				// Releasing or leaving the zone uses the looser FinishMouseUpDistance times the
				// spawn distance.
				if (LastWaypointIndex > fwps.Length - MaxPointsJump.Value && possibleDist<DistanceForSpawningObj.Value*FinishMouseUpDistance.Value)
				{
					if(HandPC!=null)
						HandPC.Index = 0;
					Fsm.Event(DrawingFinished);
				}
				else
				{
					Fsm.Event(MaskLeaved);
				}
				Finish();
			}
		}

		private void SpawnInPoint(Vector3 point)
		{
			var ownPos = own.position;
			point.z = ownPos.z+CurrZPosForObj.Value;
			// Each spawn lowers the FSM z offset by 0.1, so every object gets a depth distinct
			// from the one before.
			CurrZPosForObj.Value-=0.1f;	
			var rot = own.childCount > 0? own.GetChild(own.childCount - 1).rotation : own.rotation;
			GameObject spawned = UnityEngine.Object.Instantiate(SpawningObj.Value, point, own.rotation, own);			
			spawned.transform.rotation = rot;
			// Rotation builds on the previous object's, scaled by 0.8 to 1.2 when RandomRotate is
			// set.
			spawned.transform.Rotate(Vector3.back * RotateAngle.Value * (RandomRotate.Value? UnityEngine.Random.Range(0.8f, 1.2f) : 1));
			own.GetComponent<CircleCollider2D>().offset = spawned.transform.position-own.position;
			// Records drawn progress as the hand hint's starting offset.
			if(HandPC!=null)
				HandPC.Index = CurrPosIndex;
		}
		static float a,b,c,abc;
		static int p1, p2;
		/// <summary>
		/// Finds the closest point p1 within MaxPointsJump ahead of the last reached one, and its
		/// nearer neighbour p2. Returns the distance from p to the line through them as twice
		/// Heron's triangle area over c: a 3, b 4, c 5 gives 2.4. Returns 2d when either point is
		/// beyond d, so the caller's test fails.
		/// </summary>
		public float RangeTo(Vector3 p, out int index)
        {
			p1 = LastWaypointIndex;
			p2 = (p1==0)? 1 : ((p1==fwps.Length-1 || (fwps[p1-1]-p).magnitude<(fwps[p1+1]-p).magnitude)? p1-1 : p1+1);
			for(int i = LastWaypointIndex+1; (i < fwps.Length && i<LastWaypointIndex + MaxPointsJump.Value); i++)
			{
				if ((fwps[i]-p).magnitude<(fwps[p1]-p).magnitude)
				{
					p1 = i;
					p2 = (i==fwps.Length-1 || (fwps[i-1]-p).magnitude<(fwps[i+1]-p).magnitude)? i-1 : i+1;
				}		
			}
			a = (fwps[p1]-p).magnitude;
			b = (fwps[p2]-p).magnitude;
			c = (fwps[p1]-fwps[p2]).magnitude;
			abc = (a + b + c) / 2f;
			index = p1;
			if (Mathf.Max(a,b)>d)
				return d*2;
			return 2 * Mathf.Sqrt(abc*(abc-a)*(abc-b)*(abc-c))/c;
        }

		/// <summary>
		/// Finds the last point still within spawn distance of the newest object and interpolates
		/// toward the next, assuming distance grows linearly: points 0.4 and 0.6 away with spawn
		/// distance 0.5 give the midpoint.
		/// </summary>
		Vector3 NewPos(Vector3 p, out int index)
		{
			var prevPos = own.GetChild(own.childCount - 1).position;
			float dist = 0;
			int prevInd = LastWaypointIndex-1;
			for( int i = LastWaypointIndex; i < Mathf.Min(LastWaypointIndex + MaxPointsJump.Value, fwps.Length-2); i++)
			{
				var offset = fwps[i]-prevPos;
				offset.z = 0;
				dist = offset.magnitude;
				if( dist < DistanceForSpawningObj.Value)
					prevInd = i;
				else
					i=999;
			}
			float prevDist = (fwps[prevInd]-prevPos).magnitude;
			float nextDist = (fwps[prevInd+1]-prevPos).magnitude;
			dist = DistanceForSpawningObj.Value;
			index = prevInd;
			return Vector3.Lerp(fwps[prevInd], fwps[prevInd+1], (dist-prevDist)/(nextDist-prevDist));
		}
	}
}
