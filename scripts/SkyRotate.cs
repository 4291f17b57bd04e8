using UnityEngine;

[System.Serializable]
public partial class SkyRotate : MonoBehaviour
{
    public Transform center;

    // Update is called once per frame
    public virtual void Update()
    {
        // Turns 0.5 degrees per second about local z; scaling by deltaTime keeps the spin rate
        // independent of frame rate.
        transform.Rotate(0, 0, 0.5f * Time.deltaTime);
        float centerX = center.position.x;
        Vector3 position = transform.position;
        position.x = centerX;
        transform.position = position;
        // Height is never touched, so only x and z follow the target.
        float centerZ = center.position.z;
        Vector3 newPosition = transform.position;
        newPosition.z = centerZ;
        transform.position = newPosition;
    }
}
