/*
 * Circles with radius 2 around (8.84, -0.65), the angle being twice the elapsed time, so each loop
 * takes about 3.14 s.
 */
using UnityEngine;

public class MovingPlatform : MonoBehaviour
{
    private float speed = 2f;
    private int amplitude = 2;

    void Update()
    {
        float x = Mathf.Cos(Time.time * speed) * amplitude;  //HORIZONTAL
        float y = Mathf.Sin(Time.time * speed) * amplitude;  //VERTICAL
        transform.position = new Vector3(8.84f - x, -0.65f - y, transform.position.z);
    }
}
