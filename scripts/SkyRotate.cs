/*
 * Slowly spins this object about its local z-axis while following the center transform
 * horizontally, keeping its own height.
 */
using UnityEngine;

public class SkyRotate : MonoBehaviour
{
    public Transform center;

    // Update is called once per frame
    void Update()
    {
        // Half a degree per second, regardless of frame rate.
        transform.Rotate(0, 0, 0.5f * Time.deltaTime);
        Vector3 position = transform.position;
        position.x = center.position.x;
        position.z = center.position.z;
        transform.position = position;
    }
}
