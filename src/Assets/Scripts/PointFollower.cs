// Keeps a projectile on the slingshot's point while it sits in the slingshot (disabled at launch).
using UnityEngine;

public class PointFollower : MonoBehaviour
{
    public Transform Point;

    void Update()
    {
        transform.position = Point.position;
    }
}
