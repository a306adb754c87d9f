/*
 * Drives an NPC that wanders a platform row and runs away from the laser. Spawn seeds its random
 * traits, picks a sprite variant and colours its marker by role. MasterRoutine switches between
 * PeaceRoutine and FearRoutine based on laserX, which the laser events set. Those routines only
 * pick target x positions and set moving. The actual motion happens in FixedUpdate:
 * CalculateInputs probes the ground with raycasts to decide whether to run, jump or hold back, and
 * ApplyInputs writes the result to the Rigidbody2D. Falling low triggers a sound and then Kill.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
[RequireComponent(typeof(Collider2D))]
public class Level1NPC : NPC
{
    public float speed = 10f;
    public float jumpStrength = 15f;
    [SerializeField]
    [Min(0)] private float safeOffset = 0.5f;

    private Vector2 moveInputs;
    [SerializeField]
    private Animator animator;
    private Rigidbody2D rb;
    private Collider2D collider;
    private bool goingRight = true;
    private SpriteRenderer spriteRenderer;

    [SerializeField]
    private LayerMask lazerLayer;
    [SerializeField]
    private float laserX = float.NaN;
    public LayerMask raycastLayers;
    private float objWidth;
    private Bounds bounds;
    [SerializeField]
    private bool moving = false;

    [SerializeField]
    private System.Collections.Generic.List<GameObject> TextureTypes;

    [SerializeField]
    private SpriteRenderer targetState;

    [SerializeField]
    private AudioSource deathSound;

    public float reactionDelay;

    private Vector2 forwardDir;
    private Vector2 underfootDir;
    private Vector2 nextStepDir;
    private Vector2 jumpDir;
    private float delayTimer;

    public override bool Spawn()
    {
        if (!base.Spawn())
        {
            return false;
        }
        // Reseeding Unity's shared random generator makes this NPC's speed tweak, reaction delay
        // and sprite choice repeat for the same seed.
        Random.InitState(seed);
        speed += Random.Range(-0.5f, 0.2f);
        reactionDelay = Random.Range(0.02f, 0.145f);
        foreach (var type in TextureTypes)
        {
            type.SetActive(false);
        }
        int indx = 0;
        if (state != NPCState.Player)
        {
            // Index 0 is reserved for the player. Because the integer Random.Range excludes its
            // upper bound, other roles draw from 1 to Count - 1.
            indx = Random.Range(1, TextureTypes.Count);
        }
        TextureTypes[indx].SetActive(true);

        spriteRenderer = TextureTypes[indx].GetComponent<SpriteRenderer>();

        switch (state)
        {
            case NPCState.Player:
                {
                    targetState.color = Color.gold;
                    targetState.sortingOrder = 3;
                    break;
                }
            case NPCState.Target:
                {
                    targetState.color = Color.softRed;
                    break;
                }
            case NPCState.Indulgence:
                {
                    targetState.color = Color.green;
                    break;
                }
            default:
                {
                    targetState.gameObject.SetActive(false);
                    break;
                }
        }

        return true;
    }

    private void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
        collider = GetComponent<Collider2D>();
    }

    private void Start()
    {
        CalculateDirectionVectors(goingRight);
        Camera cam = FindAnyObjectByType<Camera>();
        bounds = Utils.GetCameraBounds(cam, transform.position.z - cam.transform.position.z);
        objWidth = collider.bounds.extents.x * 2;
        // The lambdas copy the laser's x position on activation and reset laserX to NaN on
        // deactivation, which drives MasterRoutine's WaitUntil checks.
        Level1Events.lazerActivatedEvent += (float xPos) => laserX = xPos;
        Level1Events.lazerDeactivatedEvent += (float xPos) => laserX = float.NaN;
    }

    private void OnEnable()
    {
        StartCoroutine(MasterRoutine());
    }

    private IEnumerator RunToXRoutine(float x)
    {
        moving = true;
        // The NPC first turns to face the target. The loop then ends once it is within 0.1 of x or
        // has passed x on the side it is heading.
        if ((transform.position.x < x && !goingRight) || (transform.position.x > x && goingRight))
        {
            Turn();
        }
        while (Mathf.Abs(transform.position.x - x) > 0.1f && (transform.position.x < x) == goingRight)
        {
            // Each frame, a ray is cast down from the target x at the NPC's height. If no ground
            // lies within 10 units there, the run is abandoned.
            if (Physics2D.Raycast(new Vector3(x, transform.position.y), underfootDir, 10f, raycastLayers))
            {
                yield return null;
                continue;
            }
            else
            {
                break;
            }
        }
        moving = false;
    }

    private IEnumerator PeaceRoutine()
    {
        yield return new WaitForSeconds(Random.Range(1f, 3f));
        while (true)
        {
            // Targets are kept at least one body width inside the camera edges.
            yield return RunToXRoutine(Random.Range(bounds.min.x + objWidth, bounds.max.x - objWidth));
            yield return new WaitForSeconds(Random.Range(1f, 10f));
        }
    }

    private IEnumerator FearRoutine(float xPos)
    {
        moving = false;
        yield return new WaitForSeconds(reactionDelay);
        // safeX is a random inset from the screen edge. For example, with objWidth 0.5 and
        // safeOffset 3, it falls between 1 and 2.
        var safeX = Random.Range(objWidth * 2, safeOffset - objWidth * 2);
        // The NPC flees to the edge on its own side of the laser: left of the laser means the left
        // edge plus safeX, otherwise the right edge minus safeX.
        var targetX = transform.position.x < xPos
        ? bounds.min.x + safeX
        : bounds.max.x - safeX;
        yield return RunToXRoutine(targetX);
        yield return new WaitForSeconds(Random.Range(0.1f, 0.5f));
        Turn();
        // After turning back toward the laser, the routine idles until MasterRoutine stops it.
        while (true)
        {
            yield return null;
        }
    }

    private IEnumerator MasterRoutine()
    {
        while (true)
        {
            IEnumerator curRoutine = PeaceRoutine();
            StartCoroutine(curRoutine);
            yield return new WaitUntil(() => !float.IsNaN(laserX));
            // Stopping the outer enumerator also stops any RunToXRoutine it is currently yielding,
            // because nested iterators run inside the same coroutine.
            StopCoroutine(curRoutine);
            curRoutine = FearRoutine(laserX);
            StartCoroutine(curRoutine);
            yield return new WaitUntil(() => float.IsNaN(laserX));
            // Calm returns only after reactionDelay, which mirrors the delay applied when fear
            // begins.
            yield return new WaitForSeconds(reactionDelay);
            StopCoroutine(curRoutine);
        }
    }

    private void CalculateDirectionVectors(bool direction)
    {
        var dirInt = direction ? 1 : -1;
        forwardDir = dirInt * transform.right;
        underfootDir = -transform.up;
        // nextStepDir points 45 degrees forward and down to find the ground one step ahead.
        // jumpDir points two units forward per unit down to look for ground beyond a gap.
        nextStepDir = 1 * dirInt * transform.right - transform.up;
        jumpDir = 2 * dirInt * transform.right - transform.up;
    }

    private void Turn()
    {
        goingRight = !goingRight;
        spriteRenderer.flipX = !goingRight;
    }

    private void CalculateInputs()
    {
        CalculateDirectionVectors(goingRight);
        Vector2 curInputs = new();

        var moveCast = Physics2D.Raycast(transform.position, forwardDir, 1f, raycastLayers);
        var footCast = Physics2D.Raycast(transform.position, underfootDir, transform.localScale.y + 0.05f, raycastLayers);
        var nextCast = Physics2D.Raycast(transform.position, nextStepDir, 1f, raycastLayers);
        var jumpCast = Physics2D.Raycast(transform.position, jumpDir, 2f, raycastLayers);

        // If the forward ray hits something within 1 unit, curInputs stays zero, and ApplyInputs
        // leaves the current velocity alone.
        if (!moveCast)
        {
            if (nextCast)
            {
                curInputs += forwardDir.normalized * speed;
            }
            else if (jumpCast && footCast)
            {
                // Subtracting underfootDir points upward, so the NPC runs forward and jumps at the
                // same time. This is only allowed when it is standing and there is ground farther
                // ahead.
                curInputs += forwardDir.normalized * speed - underfootDir.normalized * jumpStrength;
            }
            else if (!footCast)
            {
                curInputs = Vector2.zero;
            }
            else
            {
                // The NPC is standing at an edge with no ground ahead, so its horizontal velocity
                // is cut to 20% each step.
                curInputs = new Vector2(rb.linearVelocityX * 0.2f, curInputs.y);
            }
        }

        if (moveInputs != curInputs)
        {
            // A changed input is adopted only after delayTimer builds up reactionDelay over fixed
            // steps. The timer is not reset while inputs match, so earlier partial waits carry
            // over.
            if (delayTimer < reactionDelay)
            {
                delayTimer += Time.fixedDeltaTime;
                return;
            }
            else
            {
                delayTimer = 0f;
                moveInputs = curInputs;
            }
        }

    }

    private void ApplyInputs()
    {
        // A zero component, or not moving, keeps the physics velocity for that axis, so gravity
        // and momentum still apply.
        rb.linearVelocity = new Vector2(
            moveInputs.x != 0f && moving ? moveInputs.x : rb.linearVelocityX,
            moveInputs.y != 0f && moving ? moveInputs.y : rb.linearVelocityY);

        if (moveInputs.y > 0.01f && moving)
        {
            animator.SetBool("IsRunning", false);
            animator.SetBool("Jump", true);
        }
        else if (Mathf.Abs(rb.linearVelocityX) > 0.01f)
        {
            animator.SetBool("IsRunning", true);
            animator.SetBool("Jump", false);
            // With speed 10 and a horizontal velocity of 5, RunningSpeed is 0.5.
            animator.SetFloat("RunningSpeed", Mathf.Abs(rb.linearVelocityX / speed));
        }
        else
        {
            animator.SetBool("IsRunning", false);
            animator.SetBool("Jump", false);
        }
    }

    private void FixedUpdate()
    {
        if (state != NPCState.Death)
        {
            CalculateInputs();
            ApplyInputs();
        }

        // The isPlaying check keeps the fall sound from restarting on every physics step while the
        // NPC is below 0.
        if (transform.position.y < 0f && !deathSound.isPlaying)
        {
            deathSound.volume = Random.Range(0.1f, 0.2f);
            deathSound.pitch = Random.Range(0.9f, 1.05f);
            deathSound.Play();
        }

        if (transform.position.y < -6)
        {
            Kill();
        }
    }

    public override void Kill()
    {
        // The death event fires before base.Kill and Destroy, while the object still exists for
        // listeners.
        Level1Events.CreateLevel1NPCDeathEvent(this);
        base.Kill();
        Destroy(gameObject);
    }

    private void OnDrawGizmosSelected()
    {
        var pos = transform.position;
        Gizmos.color = Color.red;
        Gizmos.DrawRay(pos, forwardDir);
        Gizmos.DrawRay(pos, (transform.localScale.y + 0.05f) * underfootDir);
        Gizmos.DrawRay(pos, nextStepDir);
        Gizmos.DrawRay(pos, jumpDir);
        Gizmos.color = Color.green;
        Gizmos.DrawRay(pos, moveInputs);
    }
}
