/*
 * Holds a looping route of waypoints taken from this object's children and answers which point
 * follows a given one and which is closest to a position.
 */
using UnityEngine;

namespace ObleRex.Shooter.SinglePlayer.Characters.Bot{
public class PathWayPoints : MonoBehaviour {
	public Transform[] points;
	private void Start () {
		int count = transform.childCount;
		points = new Transform[count];
		for(int i = 0;i<count;i ++){
			string _name = string.Format("point0 ({0})",i);
			Transform tr = transform.GetChild(i);
			if(tr.name ==_name){
				points[i] =tr;
			}
		}
	}

	public Transform GetNextPoint(Transform fromTransform){
		int count =	transform.childCount;
		for(int i = 0;i<count;i ++){
			if(points[i] == fromTransform){
				// The last point wraps around to the first, so the route loops; a transform not on
				// the route yields null.
				if(i >= count -1){
					return points[0];
				}
				return points[i+1];
			}
		}
		return null;
	}

	public Transform GetNearPoint(Vector3 point){
		float nearestDistance = 10000f;
		int index = 0 ;
		for(int i =0;i< points.Length;i ++ )	{
			float distance= Vector3.Distance(points[i].position,point);
			if(distance < nearestDistance){
				nearestDistance = distance;
				index = i;
			}
		}
		return points[index];
	}
}
}
