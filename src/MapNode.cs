/*
 * Describes one road segment: Awake finds its Start and End child points, and End2 only when
 * transitionType is positive. It also carries the segment's theme, id, curve flag and run speed.
 */
using UnityEngine;

public class MapNode : MonoBehaviour
{
	public Transform StartPoint;
	public Transform EndPoint;

	public Transform EndPoint2;
	public int ThemeID;
	public int ID;
	public bool isCurve=false;
	public int transitionType;
	public float Speed = 20f;//这段路上的跑速
	
	
	void Awake()
	{
		StartPoint = this.transform.FindChild("Start");
		EndPoint = this.transform.FindChild("End");
		if (transitionType > 0)
			EndPoint2 = this.transform.FindChild("End2");
	}
	
	/// <summary>
	/// Turns the start point's collider back on if it has one.
	/// </summary>
	void EnableStartPoint()
	{
		if(StartPoint.collider != null)
			StartPoint.collider.enabled = true;
	}
}
