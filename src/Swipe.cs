/*
 * Holds a swipe's start and end points, their times, and an active flag.
 */
using UnityEngine;

public class Swipe  {
    public Vector3 end;
    public float endTime;
    public Vector3 start;
    public float startTime;
    public bool active;
}
