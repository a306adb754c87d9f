/*
 * Slides this object toward a target position with SmoothDamp every frame; ShowWindow targets y 0
 * and CloseWindow returns it to the y it had at Start, keeping the current x and z.
 */
using UnityEngine;

public class WindowMovement : MonoBehaviour
{
    /// <summary>
    /// Passed to SmoothDamp as the rough time in seconds to reach the target, so larger values move
    /// more slowly.
    /// </summary>
    [SerializeField] private float smoothTime = 10f;
    private Vector3 velocity = Vector3.zero;
    private Vector3 targetPos;
    private float pathLength;   // Длина пути

    // Start is called before the first frame update
    void Start()
    {
        targetPos = transform.position;
        pathLength = transform.position.y;
    }

    // Update is called once per frame
    void Update()
    {
        transform.position = Vector3.SmoothDamp(
            transform.position,
            targetPos,
            ref velocity,
            smoothTime
        );
    }

    public void ShowWindow() {
        targetPos = new Vector3(transform.position.x, 0, transform.position.z);        
    }

    public void CloseWindow() {
        targetPos = new Vector3(transform.position.x, pathLength, transform.position.z);
    }
}
