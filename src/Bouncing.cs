/*
 * Keeps a Rigidbody2D bouncing inside the camera's view. Awake sets the launch velocity and
 * records the start position. Start caches the object's radius and the camera bounds at the
 * object's depth. Each physics step, CheckBoundsCollision turns the velocity back at the side and
 * bottom edges, and it reports a reset when the object goes past the top. FixedUpdate then either
 * relaunches from the start or clamps the speed between minSpeed and maxSpeed. Trigger contacts
 * reflect the velocity and add stepSpeed.
 */
using UnityEngine;

public class Bouncing : MonoBehaviour
{
    [Header("Speed")]
    [SerializeField]
    private float minSpeed = 10f;
    [SerializeField]
    private float maxSpeed = 30f;
    [SerializeField]
    private float startSpeed = 10f;
    [SerializeField]
    private float stepSpeed = 5f;
    [Header("Direction")]
    [SerializeField]
    private Vector2 startDirection = new(0, 1);
    [Range(0f, 70f)]
    [SerializeField]
    private float randomAngle = 30f;
    [SerializeField]
    private bool randomizeStartDirection;
    /// <summary>
    /// Insets every edge check, so the object turns when its outline reaches the view edge rather
    /// than its centre.
    /// </summary>
    private float objectRadius;
    private Rigidbody2D rigidbody;
    private Camera mainCamera;
    private Bounds cameraBounds;
    private Vector3 startPos;

    private void Awake()
    {
        rigidbody = GetComponent<Rigidbody2D>();
        GetStartVelocity(out var velocity);
        rigidbody.linearVelocity = velocity;
        startPos = transform.position;
    }

    private void Start()
    {
        objectRadius = GetObjectRadius();
        mainCamera = Camera.main;
        // The z distance from the camera to this object is passed so the bounds are taken at the
        // object's own plane.
        cameraBounds = Utils.GetCameraBounds(mainCamera, transform.position.z - mainCamera.transform.position.z);
    }

    private void FixedUpdate()
    {
        CheckBoundsCollision(out var pos, out var velocity);
        var speed = velocity.magnitude;
        // Zero speed at startPos is the pair CheckBoundsCollision reports after the object leaves
        // past the top, so this branch puts it back at the start and relaunches it. An object
        // already resting exactly at its start is relaunched too.
        if (speed == 0f && pos == startPos)
        {
            transform.position = startPos;
            GetStartVelocity(out velocity);
        }
        else
        {
            if (speed < minSpeed)
            {
                // For example, a velocity of (3, 4) has speed 5, so with minSpeed 10 it becomes
                // (6, 8), keeping its direction.
                velocity = velocity.normalized * minSpeed;
            }
            else if (speed > maxSpeed)
            {
                velocity = velocity.normalized * maxSpeed;
            }
        }
        rigidbody.linearVelocity = velocity;
    }

    private float GetObjectRadius()
    {
        var collider = GetComponent<Collider2D>();
        // A missing collider converts to false, so the fallback uses half the larger local scale
        // as the radius.
        return collider
            ?
            Mathf.Max(collider.bounds.extents.x, collider.bounds.extents.y)
            :
            Mathf.Max(transform.localScale.x, transform.localScale.y) / 2;
    }

    private void CheckBoundsCollision(out Vector3 pos, out Vector3 velocity)
    {
        pos = transform.position;
        velocity = rigidbody.linearVelocity;
        var leftBound = cameraBounds.min.x + objectRadius;
        var rightBound = cameraBounds.max.x - objectRadius;
        if (pos.x < leftBound)
        {
            // Using Abs instead of negating means an object still past the edge on the next step
            // keeps moving inward instead of flipping back out.
            velocity.x = Mathf.Abs(velocity.x);
        }
        else if (pos.x > rightBound)
        {
            velocity.x = -Mathf.Abs(velocity.x);
        }

        var bottomBound = cameraBounds.min.y + objectRadius;
        var topBound = cameraBounds.max.y - objectRadius;
        if (pos.y < bottomBound)
        {
            velocity.y = Mathf.Abs(velocity.y);
        }
        else if (pos.y > topBound + objectRadius)
        {
            velocity = Vector3.zero;
            pos = startPos;
        }
    }

    private void GetStartVelocity(out Vector3 velocity)
    {
        velocity = rigidbody.linearVelocity;
        if (randomizeStartDirection)
        {
            // The angle is measured from straight up: sin gives x and cos gives y. With
            // randomAngle 30, launches fall within 30 degrees either side of vertical, and
            // startDirection contributes only its length, which normalizing then removes.
            var angle = Random.Range(-randomAngle, randomAngle) * Mathf.Deg2Rad;
            var randDirection =
                new Vector2(startDirection.magnitude * Mathf.Sin(angle), startDirection.magnitude * Mathf.Cos(angle));
            velocity = randDirection.normalized * startSpeed;
        }
        else
        {
            velocity = startDirection.normalized * startSpeed;
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        float speed = rigidbody.linearVelocity.magnitude;

        Collider2D objCollider = GetComponent<Collider2D>();
        // The normal of the separation between the two colliders is the surface the velocity is
        // mirrored about. Each hit adds stepSpeed, for example from 10 to 15, and the next
        // FixedUpdate clamps the result to maxSpeed.
        ColliderDistance2D colliderDistance = collision.Distance(objCollider);
        Vector2 normal = colliderDistance.normal;

        Vector2 reflectionDir = Vector2.Reflect(rigidbody.linearVelocity, normal);

        rigidbody.linearVelocity = reflectionDir.normalized * (speed + stepSpeed);
    }
}
