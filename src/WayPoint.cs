/*
 * Plain data holder pairing a position with a speed and a scale value.
 */
using UnityEngine;

public class WayPoint
{
    public Vector3 point;
    public float speed;
    public float scale;

    public WayPoint(Vector3 _point, float _speed, float _scale)
    {
        point = _point;
        speed = _speed;
        scale = _scale;
    }
}
