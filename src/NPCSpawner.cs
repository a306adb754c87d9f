/*
 * Creates npcCount NPCs from one prefab as children of the spawner. Each is placed at a random x
 * across the main camera's view, at the spawner's height and depth, and gets a role by its index
 * and a random seed before Spawn is called.
 */
using UnityEngine;

public class NPCSpawner : MonoBehaviour
{
    [SerializeField] private NPC npcPrefab;
    [SerializeField] [Min(1)] private int npcCount = 8;
    [SerializeField] [Min(0)] private int targetCount = 2;
    [SerializeField] [Min(0)] private int indulgenceCount = 1;

    // Расставляем NPC над платформами: один игрока, заданное число целей и индульгенций, остальные обычные
    private void Start()
    {
        Camera cam = Camera.main;
        Bounds bounds = Utils.GetCameraBounds(cam, transform.position.z - cam.transform.position.z);
        for (int i = 0; i < npcCount; i++)
        {
            var position = new Vector3(Random.Range(bounds.min.x, bounds.max.x), transform.position.y, transform.position.z);
            NPC npc = Instantiate(npcPrefab, position, Quaternion.identity, transform);
            // With the defaults 8, 2 and 1, index 0 is the player, 1–2 are targets, 3 is the
            // indulgence and 4–7 are normal. If the roles need more than npcCount − 1 slots, no
            // normal NPC is made and the extra roles are dropped.
            if (i == 0)
            {
                npc.state = NPCState.Player;
            }
            else if (i <= targetCount)
            {
                npc.state = NPCState.Target;
            }
            else if (i <= targetCount + indulgenceCount)
            {
                npc.state = NPCState.Indulgence;
            }
            else
            {
                npc.state = NPCState.Normal;
            }
            npc.seed = Random.Range(0, 999999);
            npc.Spawn();
        }
    }
}
