/*
 * Holds an NPC's role and seed. Once Kill sets the Death role, Spawn returns false.
 */
using UnityEngine;

public class NPC : MonoBehaviour
{
    public int seed;
    public NPCState state;

    public virtual bool Spawn()
    {
        return state != NPCState.Death;
    }

    public virtual void Kill()
    {
        state = NPCState.Death;
    }
}
