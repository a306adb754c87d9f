/*
 * Animates one speech cloud UI element through a fixed life cycle. Initialize stores the start/end
 * points, the lifetime and the text, then runs MasterRoutine. MasterRoutine fades and scales the
 * cloud in along the path, waits until the cloud is no longer alive, fades and shrinks it back
 * toward the start point, and destroys its own GameObject. The alive flag is the only link between
 * the lifetime timer and Remove, so whichever clears it first ends the visible phase.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class Cloud : MonoBehaviour
{
    [Header("Время переходов")]
    [SerializeField] private float appearTime = 0.1f;
    [SerializeField] private float goneTime = 0.1f;
    
    [Header("Кривые движения")]
    [SerializeField] private AnimationCurve moveInCurve;
    [SerializeField] private AnimationCurve moveOutCurve;
    
    [Header("Кривые масштабирования")]
    [SerializeField] private AnimationCurve scaleInCurve;
    [SerializeField] private AnimationCurve scaleOutCurve;
    
    [Header("Компоненты")]
    [SerializeField] private TextMeshProUGUI tmp;
    [SerializeField] private Image img;


    private Vector3 initScale;
    private PointPair way;
    private float lifeTime;
    private bool alive = true;

    private void Awake()
    {
        // Captured once in Awake, before any routine zeroes the scale, so both transitions use the
        // prefab's scale as the full size.
        initScale = transform.localScale;
    }

    void OnEnable()
    { 
        // These fallback lookups run in OnEnable, which Instantiate triggers before returning, so
        // tmp is already set when Initialize writes the text.
        if (tmp == null)
            tmp = GetComponentInChildren<TextMeshProUGUI>();
        if (img == null)
            img = GetComponentInChildren<Image>();
    }
    
    System.Collections.IEnumerator MasterRoutine()
    {
        yield return AppearRoutine();
        var routine = LiveRoutine();
        // The lifetime timer runs as a separate coroutine so that Remove can end the wait early;
        // it is stopped afterward so it does not keep running.
        StartCoroutine(routine);
        // If Remove was called during the appear phase, alive is already false and the cloud goes
        // straight to disappearing.
        yield return new WaitWhile(() => alive);
        StopCoroutine(routine);
        yield return DisappearRoutine();
        Destroy(gameObject);
    }

    System.Collections.IEnumerator AppearRoutine()
    {
        float timer = 0;
        Color c = img.color;
        while (timer < appearTime)
        {
            // ratio climbs from 0 toward 1 over appearTime; with 0.1 s at 60 fps it steps about
            // 0.17 per frame, driving the alpha, the curve-based position and the scale.
            float ratio = timer / appearTime;
            img.color = new Color(c.r, c.g, c.b, ratio);
            transform.localPosition = Vector3.Lerp(way.start, way.end, moveInCurve.Evaluate(ratio));
            transform.localScale = Vector3.Lerp(Vector3.zero, initScale, scaleInCurve.Evaluate(ratio));
            yield return null;
            timer += Time.deltaTime;
        }
    }

    System.Collections.IEnumerator LiveRoutine()
    {
        yield return new WaitForSeconds(lifeTime);
        alive = false;
    }

    System.Collections.IEnumerator DisappearRoutine()
    {
        float timer = 0;
        Color c = img.color;
        while (timer < goneTime)
        {
            float ratio = timer / goneTime;
            img.color = new Color(c.r, c.g, c.b, 1 - ratio);
            transform.localPosition = Vector3.Lerp(way.end, way.start, moveOutCurve.Evaluate(ratio));
            transform.localScale = Vector3.Lerp(initScale, Vector3.zero, scaleOutCurve.Evaluate(ratio));
            yield return null;
            timer += Time.deltaTime;
        }
    }
    public void Initialize(string message, float time, PointPair way)
    {
        this.way = way;
        this.lifeTime = time;
        tmp.text = message;
        StartCoroutine(MasterRoutine());
    }

    public void Remove()
    {
        alive = false;
    }
    
}
