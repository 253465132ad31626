/*
 * Circles the object around a center transform at moveSpeed degrees per second. It can keep the
 * object upright. A random direction is settled once into clockwise or counter-clockwise.
 */
using UnityEngine;

public class BasicOrbit : MonoBehaviour 
{
    public enum DIR
    {
        clockwise,
        counterClockwise,
        random,
    }

    public Transform center;
    public float moveSpeed = 50;
    public bool maintainUp = true;
    public DIR direction = DIR.random;

    void Start ()
    {
        // With no center, Update is turned off, but the direction is still settled.
        if (center == null)
            enabled = false;
        OnSpawned();
    }

    void OnSpawned()
    {
        // Once settled, the field keeps its choice, so later spawns do not roll again.
        if (direction == DIR.random)
        {
            int dir = Random.Range(0, 2);
            if (dir == 0)
            {
                direction = DIR.clockwise;
            }
            else
            {
                direction = DIR.counterClockwise;
            }
        }
    }

    void Update ()
    {
        // Rotating about Vector3.back turns clockwise on screen, about Vector3.forward counter-clockwise.
        transform.RotateAround(center.position, direction == DIR.counterClockwise ? Vector3.forward : Vector3.back, moveSpeed * Time.deltaTime);
        if (maintainUp)
        {
            // RotateAround also turns the object, so resetting its rotation keeps it upright.
            transform.rotation = Quaternion.identity;
        }
    }
}
