/*
 * Rotates the object around a fixed world-space pivot in the z axis at rotationSpeed degrees per
 * second, and draws the pivot when the object is selected.
 */
using UnityEngine;

public class Spinning : MonoBehaviour
{
    [Range(-360f, 360f)]
    [SerializeField]
    private float rotationSpeed = 90f;
    [SerializeField]
    private Vector3 pivotPoint;

    private void Update()
    {
        // Scaling by Time.deltaTime keeps the speed in degrees per second regardless of frame
        // rate. Negative values spin the other way.
        transform.RotateAround(pivotPoint, Vector3.forward, rotationSpeed * Time.deltaTime);
    }
    
    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawSphere(pivotPoint, 0.1f);
        Gizmos.color = Color.yellow;
        Gizmos.DrawLine(transform.position, pivotPoint);
    }
}
