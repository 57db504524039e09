/*
 * Caches the world positions of the children of four serialized parent transforms when the
 * singleton wakes, then builds short waypoint paths from them. getNextPoss uses the nearest
 * fourth-list point when no target is given, inserts the first first-list point when the move
 * crosses its x going left, and adds an offset point before the target.
 */
using UnityEngine;
using System.Collections.Generic;

public class fieldPosManager : MonoBehaviour 
{
	[SerializeField]Transform firstPosWrap;
	[SerializeField]Transform secondPosWrap;
	[SerializeField]Transform thirdPosWrap;
	[SerializeField]Transform forthPosWrap;

	List<Vector2> firstPos=new List<Vector2>();
	List<Vector2> secondPos=new List<Vector2>();
	List<Vector2> thirdPos=new List<Vector2>();
	List<Vector2> forthPos=new List<Vector2>();


	public enum type
	{
		eat,
		item,
		item2,
		destroy
	}

	public static fieldPosManager instance{ get ; private set; }
	private void Awake()
	{
		if (instance == null) 
		{
			instance = this;
		} 
		else if (instance != this) 
		{
			Destroy (gameObject);	
		}
		// Iterating a Transform yields its direct children, and each position is stored as x and y
		// only.
		foreach(Transform wp in firstPosWrap)firstPos.Add(wp.position);
		foreach(Transform wp in secondPosWrap)secondPos.Add(wp.position);
		foreach(Transform wp in thirdPosWrap)thirdPos.Add(wp.position);
		foreach(Transform wp in forthPosWrap)forthPos.Add(wp.position);
	}


	public List<Vector2> getNextPoss(Vector2 nowPos,Vector2 nextPos,Vector2 offsetPos)
	{
		List<Vector2> returnPoss=new List<Vector2> ();
		// Vector2.zero means no target was given, so a real target at the origin is also replaced.
		if (nextPos == Vector2.zero)nextPos=closeDistancePos (nowPos,forthPos).pos;
		// Example: with firstPos[0].x = 0, moving from x = 3 to x = -2 adds firstPos[0] as the
		// first waypoint.
		if (nowPos.x > firstPos [0].x) {
			if (nextPos.x < firstPos [0].x) {
				returnPoss.Add (firstPos [0]);
			}
		}
		if (offsetPos != Vector2.zero) {
			Vector2 offsetLeft = nextPos;
			offsetLeft += offsetPos;
			returnPoss.Add (offsetLeft);
		}
		returnPoss.Add(nextPos); 
		return returnPoss;
	}
	struct targetAndIdx
	{
		public int idx;
		public Vector2 pos;
	}
	targetAndIdx closeDistancePos(Vector2 target,List<Vector2> goalPos)
	{
		float distance = 0;
		float min = 0;
		targetAndIdx returnTarget=new targetAndIdx ();
		for (int i = 0; i < goalPos.Count; i++) {
			distance = Vector2.Distance (goalPos[i],target);
			// i == 0 seeds min, and ties keep the earlier point. An empty list returns pos (0,0)
			// and idx 0.
			if (i == 0 || min > distance) {
				min = distance;
				returnTarget.pos = goalPos [i];
				returnTarget.idx = i;
			}
		}
		return returnTarget;
	}
	Vector2 closeDistancePosY(Vector2[] target,Vector2 goal)
	{
		float distance = 0;
		float min = 0;
		Vector2 returnTarget = Vector2.zero;
		for (int i = 0; i < target.Length; i++) {
			distance = target[i].y - goal.y;
			// Takes the absolute y difference, so points above and below the goal are compared the
			// same way.
			if (distance < 0)distance *= -1;
			if (i == 0 || min > distance) {
				min = distance;
				returnTarget = target [i];
			}
		}
		return returnTarget;
	}
	Vector2 closeDistancePos(Vector2[] target,Vector2 goal)
	{
		float distance = 0;
		float min = 0;
		Vector2 returnTarget=Vector2.zero ;
		for (int i = 0; i < target.Length; i++) {
			distance = Vector2.Distance (goal, target[i]);
			if (i == 0 || min > distance) {
				min = distance;
				returnTarget = target [i];
			}
		}
		return returnTarget;
	}
}
