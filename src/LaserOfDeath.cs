/*
 * Runs a laser that sweeps horizontally across the camera's width in an endless cycle. Each pass
 * it sits at one edge, waits, announces itself, fades in, turns its collider on, slides to the far
 * edge, fades out, turns the collider off and reverses direction. Level1Events carries the on and
 * off announcements to listeners, and any Level1NPC it collides with is killed. OnEnable measures
 * the width and starts the cycle coroutine, and Start hides the sprite and disables the collider.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(Collider2D))]
[RequireComponent(typeof(SpriteRenderer))]
[RequireComponent(typeof(AudioSource))]
public class LaserOfDeath : MonoBehaviour
{
    [SerializeField]
    [Min(0)] private float endOffset = 1f;
    [SerializeField]
    [Min(0)] private float speed = 1f;
    [SerializeField]
    [Min(0)] private float turnTime = 0.3f;
    [SerializeField]
    private float delay;
    
    [Header("Sounds")]
    [SerializeField]
    AudioClip TurnOnSound;
    [SerializeField]
    AudioClip TurnOffSound;
    [SerializeField]
    AudioClip WorkingSound;
    [SerializeField]
    AudioSource moveAudioSource;
    [SerializeField]
    AudioSource turnAudioSource;
    

    private SpriteRenderer spriteRenderer;
    private Collider2D collider;
    private float startOffset;
    private bool goingRight = true;
    private float width;
    /// <summary>
    /// NaN means the sprite's authored alpha has not been captured yet. Once captured, it is the
    /// peak opacity of both fades.
    /// </summary>
    private float initAlpha = float.NaN;

    private void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        collider = GetComponent<Collider2D>();
    }

    private void Start()
    {
        // Twice the extent is the collider's full width, which is used as the inset from the
        // screen edge when placing the laser at the start.
        startOffset = collider.bounds.extents.x * 2;
        Debug.Log("Start offset: " + startOffset);
        if (float.IsNaN(initAlpha))
        {
            initAlpha = spriteRenderer.color.a;
        }

        // The laser begins silent, invisible and unable to hit anything until the cycle fades it
        // in.
        moveAudioSource.mute = true;
        Color c = spriteRenderer.color;
        spriteRenderer.color = new Color(c.r, c.g, c.b, 0f);
        collider.enabled = false;
    }

    private void OnEnable()
    {
        Camera cam = FindAnyObjectByType<Camera>();
        // The camera's right edge x is stored as width, and the code treats -width as the left
        // edge.
        width = Utils.GetCameraBounds(cam, transform.position.z - cam.transform.position.z).max.x;
        Debug.Log(width);


        StartCoroutine(LazerCycle());
    }

    void OnCollisionEnter2D(Collision2D other)
    {
        Level1NPC npc = other.gameObject.GetComponent<Level1NPC>();
        if (npc != null)
        {
            npc.Kill();
        }
    }

    private void SetStartPos()
    {
        // With width 8 and startOffset 1, a rightward pass starts at x -7 and a leftward pass
        // starts at x 7.
        transform.position = new Vector3((width - startOffset) * (goingRight ? -1 : 1), transform.position.y, transform.position.z);
    }

    private IEnumerator LazerCycle()
    {
        while (true)
        {
            SetStartPos();

            yield return new WaitForSeconds(delay);

            // The event is raised before the fade-in, so listeners hear about the laser turnTime
            // seconds before its collider becomes active.
            Level1Events.CreateLazerActivatedEvent(transform.position.x);
            yield return AppearRoutine();

            collider.enabled = true;

            yield return MoveRoutine();
            yield return GoneRoutine();

            collider.enabled = false;
            Level1Events.CreateLazerDeactivatedEvent();

            // Flipping the direction makes the next SetStartPos place the laser on the side it
            // just reached.
            goingRight = !goingRight;
        }
    }

    private IEnumerator AppearRoutine()
    {
        var timer = 0f;
        Color c = spriteRenderer.color;

        turnAudioSource.PlayOneShot(TurnOnSound);
        while (timer < turnTime)
        {
            // With turnTime 0.3 and timer 0.15, alpha is 0.5, so the sprite shows half of
            // initAlpha.
            var alpha = timer / turnTime;
            spriteRenderer.color = new Color(c.r, c.g, c.b, Mathf.Lerp(0, initAlpha, alpha));
            yield return null;
            timer += Time.deltaTime;
        }

        // The loop exits before timer lands exactly on turnTime, so the final opacity is set here
        // explicitly.
        spriteRenderer.color = new Color(c.r, c.g, c.b, initAlpha);
    }

    private IEnumerator MoveRoutine()
    {
        moveAudioSource.mute = false;
        while (true)
        {
            transform.position += Time.deltaTime * new Vector3(speed, 0f, 0f) * (goingRight ? 1 : -1);
            // With width 8 and endOffset 1, a rightward sweep stops once x reaches 7, and a
            // leftward sweep stops once x reaches -7.
            if ((transform.position.x + endOffset >= width && goingRight) ||
            (transform.position.x - endOffset <= -width && !goingRight))
            {
                break;
            }
            yield return null;
        }

        moveAudioSource.mute = true;
    }

    private IEnumerator GoneRoutine()
    {
        var timer = 0f;
        turnAudioSource.PlayOneShot(TurnOffSound);
        Color c = spriteRenderer.color;
        while (timer < turnTime)
        {
            var alpha = 1 - timer / turnTime;
            spriteRenderer.color = new Color(c.r, c.g, c.b, Mathf.Lerp(0, initAlpha, alpha));
            yield return null;
            timer += Time.deltaTime;
        }

        spriteRenderer.color = new Color(c.r, c.g, c.b, 0f);
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.green;
        // The green ray spans the full camera width, and the red ray spans the shorter travel
        // range inside endOffset.
        Gizmos.DrawRay(new Vector3(-width, 0f, 0f), new Vector3(2 * width, 0f, 0f));
        Gizmos.color = Color.red;
        Gizmos.DrawRay(new Vector3(-width + endOffset, 0f, 0f), new Vector3(2 * (width - endOffset), 0f, 0f));
    }
}
