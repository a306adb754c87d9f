/*
 * Queues text messages and shows each one as a cloud in one of a fixed set of slots, where each
 * slot is a start/end point pair. CreateCloud only appends to messageQueue under the size limit.
 * QueueRoutine, started from OnEnable after the setup checks, takes messages in order. It puts
 * each one into the first empty slot or, depending on mode, replaces the slot after the last one
 * filled. Slot occupancy is tracked in clouds, where a cloud that has destroyed itself compares
 * equal to null under Unity's object equality, which frees its slot.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;



public class Clouder : MonoBehaviour
{
    [Tooltip("Варианты облаков")]
    [SerializeField] private Cloud[] cloudVariants;
    [Tooltip("Точки, в которых будут появляться облака")]
    [SerializeField] private PointPair[] cloudSlots;
    [SerializeField] private float cloudLifeTime = 1f;
    [SerializeField] private ClouderMode mode;
    [Tooltip("Максимальный размер очереди сообщений. 0 = нет ограничения")]
    [SerializeField] [Min(0)] private int maxQueueSize;
    [SerializeField] private QueueMode queueMode;
    [SerializeField] private bool matchSlotsWithVariants;
    [SerializeField] private Transform parent;
    private List<string> messageQueue = new List<string>();
    private Cloud[] clouds;
    private int lastTakenSlot = -1;

    public void CreateCloud(string message)
    {
        // With a limit set, a message arriving at a full queue replaces the oldest one under
        // PopOldest and is dropped under any other queue mode.
        if (maxQueueSize > 0)
        {
            if (messageQueue.Count < maxQueueSize)
            {
                messageQueue.Add(message);
            }
            else if(queueMode == QueueMode.PopOldest) 
            {
                messageQueue.RemoveAt(0);
                messageQueue.Add(message);
            }
        }
        else
        {
            messageQueue.Add(message);
        }
    }

    private Cloud MakeCloud(string message, PointPair way, int variant)
    {
        var c = Instantiate(cloudVariants[variant], parent);
        c.Initialize(message, cloudLifeTime, way);
        c.GetComponentInChildren<TMPro.TextMeshProUGUI>().text = message;
        return c;
    }

    System.Collections.IEnumerator QueueRoutine()
    {
        while (true)
        {
            yield return new WaitWhile(() => messageQueue.Count == 0);
            if (mode == ClouderMode.Synchronized)
            {
                // Synchronized mode holds the message until some slot's cloud has destroyed
                // itself, so the empty-slot search below always succeeds in this mode.
                yield return new WaitUntil(() => clouds.Any(x => x == null));
            }
            bool nullSlotFound = false;
            for (int i = 0; i < clouds.Length; i++)
            {
                if (clouds[i] == null)
                { //добавляем на свободный слот
                    // With matchSlotsWithVariants, slot i uses prefab i, which OnEnable backs by
                    // requiring equal counts; otherwise any prefab is picked at random.
                    clouds[i] = MakeCloud(
                        messageQueue[0],
                        cloudSlots[i],
                        matchSlotsWithVariants ? i : Random.Range(0, cloudVariants.Length)
                    );
                    lastTakenSlot = i;
                    messageQueue.RemoveAt(0);
                    nullSlotFound = true;
                    break;
                }
            }
            if (! nullSlotFound)
            {
                if (mode != ClouderMode.IgnoreOverflow)
                {
                    // Round-robin eviction: with 3 slots and lastTakenSlot 2, the next replaced
                    // slot is 0. The old cloud is told to leave and fades out while the new one
                    // appears in the same slot.
                    lastTakenSlot++; lastTakenSlot %= clouds.Length;
                    clouds[lastTakenSlot].Remove();
                    clouds[lastTakenSlot] = MakeCloud(
                        messageQueue.First(),
                        cloudSlots[lastTakenSlot],
                        matchSlotsWithVariants ? lastTakenSlot : Random.Range(0, cloudVariants.Length)
                    );
                }
                // In IgnoreOverflow mode nothing is created here, so the message is discarded
                // rather than kept waiting.
                messageQueue.RemoveAt(0);
            }
        }
    }

    System.Collections.IEnumerator TestRoutine()
    {
        while (true)
        {
            yield return new WaitForSeconds(Random.Range(1f, 5f));
            CreateCloud("Test");
        }
    }

    void OnEnable()
    {
        bool hasError = false;
        // The slot array is sized before the checks, so every slot starts empty; if a check fails,
        // the object disables itself and the queue routine never starts.
        clouds = new Cloud[cloudSlots.Length];
        if (cloudVariants.Length == 0)
        {
            Debug.LogError("[Clouder] : No CloudVariants set.");
            hasError = true;
        }
        else if (matchSlotsWithVariants)
        {
            if (cloudSlots.Length != cloudVariants.Length)
            {
                Debug.LogError("[Clouder] : Cloud slots and variants count don't match.");
                hasError = true;
            }
        }
        if (hasError)
        {
            gameObject.SetActive(false);
            return;
        }
        StartCoroutine(QueueRoutine());
    }
    
    void OnDrawGizmosSelected()
    {
        // Slot points are drawn in parent's local space when a parent is set, matching the
        // localPosition the clouds animate in; the previous gizmo matrix is restored afterward.
        var matrixTMP = Gizmos.matrix;
        if (parent != null)
            Gizmos.matrix = parent.transform.localToWorldMatrix;
        foreach (var x in cloudSlots)
        {
            Gizmos.color = Color.red;
            Gizmos.DrawSphere(x.start, 0.1f);
            Gizmos.color = Color.green;
            Gizmos.DrawSphere(x.end, 0.1f);
            Gizmos.color = Color.yellow;
            Gizmos.DrawLine(x.start, x.end);
        }
        Gizmos.matrix = matrixTMP;
    }
}
