/*
 * Holds static events that connect level objects: trapdoor switching, NPC deaths, and the laser
 * turning on and off. Senders call the Create methods, which do nothing when no listener is
 * subscribed. Because the events are static, subscriptions stay registered until they are removed.
 */
using UnityEngine;

public static class Level1Events
{
    public delegate void SwitchTrapdoor(bool state);
    public static event SwitchTrapdoor switchTrapdoorEvent;

    public static void CreateSwitchTrapdoorEvent(bool state)
    {
        switchTrapdoorEvent?.Invoke(state);
    }

    public delegate void Level1NPCDelegate(Level1NPC npc);
    public static event Level1NPCDelegate level1NPCDeathEvent;

    public static void CreateLevel1NPCDeathEvent(Level1NPC npc)
    {
        level1NPCDeathEvent?.Invoke(npc);
    }

    public delegate void LazerDelegate(float xPos);
    public static event LazerDelegate lazerActivatedEvent;
    public static event LazerDelegate lazerDeactivatedEvent;

    public static void CreateLazerActivatedEvent(float xPos)
    {
        lazerActivatedEvent?.Invoke(xPos);
    }

    public static void CreateLazerDeactivatedEvent()
    {
        // Deactivation passes 0, and the listener in Level1NPC ignores the value.
        lazerDeactivatedEvent?.Invoke(0);
    }
}
