/*
 * Plays a hint hand along stored paths, where PathPoints holds several sub-paths back to back.
 * MathLength precomputes each point's remaining distance to the end of its sub-path. StartMove
 * runs Move: for each sub-path from PathNum onward, Move fades the hand in at the start point,
 * tweens it along the rest at constant speed, and fades it out. Index skips that many points into
 * the first sub-path played, and Stop cuts the run short with a near-instant fade-out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class AG_CAK_Hand_PathContainer : MonoBehaviour
{
	[HideInInspector]
	public Vector3[] PathPoints;
	[HideInInspector]
	public List<int> PathPointsIndexes;
	[HideInInspector]
	public float[] length;
	public float speed;
	public float appearTime;
	public float zPos;
	[HideInInspector]
	public int Index, PathNum;
	Vector3[] localPath;

	public void MathLength()
	{
		length = new float[PathPoints.Length];
		for(int i = 0; i < PathPointsIndexes.Count; i++)
		{
			// Entries come in as each sub-path's first point index and leave as its last one; the
			// next entry is read before it is overwritten.
			PathPointsIndexes[i] = i!=PathPointsIndexes.Count-1? PathPointsIndexes[i+1]-1 : PathPoints.Length-1;
			length[PathPointsIndexes[i]] = 0;
			PathPoints[PathPointsIndexes[i]].z = zPos;
		}
		for (int i = 0; i < PathPointsIndexes.Count; i++)
		{
			var index = PathPointsIndexes[i]-1;
			while(index >= (i!=0? PathPointsIndexes[i-1]+1 : 0))
			{
				PathPoints[index].z = zPos;
				// Walks backward summing segment lengths, so length holds the distance left to the
				// sub-path's end: points at x 0, 3, 7 give 7, 4, 0.
				length[index] = length[index+1]+(PathPoints[index+1]-PathPoints[index]).magnitude;
				index--;
			}

		}
	}

	public float StartMove()
	{		
		float storeTime = 0;
		for(int i = PathNum; i < PathPointsIndexes.Count; i++)
		{
			var startIndex = i!=PathNum? PathPointsIndexes[i-1]+1 : i!=0? PathPointsIndexes[i-1]+Index+1 : Index;
			storeTime+=length[startIndex]/speed;
			// Per sub-path this adds travel time plus a fade in and a fade out: length 7, speed
			// 3.5 and appearTime 0.5 give 3 seconds.
			storeTime+= 2*appearTime;
		}
		StartCoroutine(Move());
		return storeTime;
	}

	public void Stop()
	{
		// Ends the move sequence and any fade still running, then fades out almost at once.
		StopAllCoroutines();
		var rends = GetComponentsInChildren<Renderer>();
		foreach(var r in rends)
		{
			// Removes fades already on the renderer so only the new fast fade-out sets its color.
			foreach(var old in r.GetComponents<AG_CAK_Appear_Disappear>())
				Destroy(old);
			var app = r.gameObject.AddComponent<AG_CAK_Appear_Disappear>();
			app.appear = false;
			app.time = 0.01f;			
		}

	}

	IEnumerator Move()
	{
		for(int i = PathNum; i < PathPointsIndexes.Count; i++)
		{

				var startIndex = i!=PathNum? PathPointsIndexes[i-1]+1 : i!=0? PathPointsIndexes[i-1]+Index+1 : Index;
				transform.position = PathPoints[startIndex];
				Appear();
				yield return new WaitForSeconds(appearTime);
				// The tween starts where the hand stands, so the path is the points after the start,
				// up to the path's end.
				localPath = new Vector3[PathPointsIndexes[i]-startIndex];
				for(int q = 0; q < localPath.Length; q++)
					localPath[q] = PathPoints[startIndex+q+1];
				
				transform.DOPath(localPath, length[startIndex]/speed);
				yield return new WaitForSeconds(length[startIndex]/speed);
				DisAppear();		
				yield return new WaitForSeconds(appearTime);			
		}
	}

	void Appear()
	{
		var rends = GetComponentsInChildren<Renderer>();
		foreach(var r in rends)
		{
			var app = r.gameObject.AddComponent<AG_CAK_Appear_Disappear>();
			app.appear = true;
			app.time = appearTime;
		}			
	}

	void DisAppear()
	{
		var rends = GetComponentsInChildren<Renderer>();
		foreach(var r in rends)
		{
			var app = r.gameObject.AddComponent<AG_CAK_Appear_Disappear>();
			app.appear = false;
			app.time = appearTime;
		}
	}
}
