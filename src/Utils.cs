/*
 * Holds shared helpers and data types: GetCameraBounds measures the world-space area a camera
 * shows at a given distance, next to a point pair, a sprite animation list and state enums.
 */
using System.Collections.Generic;
using UnityEngine;

public static class Utils
{
    public static Bounds GetCameraBounds(Camera camera, float depth)
    {
        Vector3 bottomLeft = camera.ViewportToWorldPoint(new Vector3(0, 0, depth));
        Vector3 topRight = camera.ViewportToWorldPoint(new Vector3(1, 1, depth));
        // The center is the midpoint of the two corners and the size is their difference; an
        // unrotated orthographic camera at the origin with size 5 and aspect 2 gives corners
        // (-10,-5,d) and (10,5,d), so the center is (0,0,d) and the size is (20,10,0).
        return new Bounds( (bottomLeft + topRight) / 2, topRight - bottomLeft );
    }
}

[System.Serializable]
public struct PointPair
{
    public Vector3 start;
    public Vector3 end;
}

[System.Serializable]
public struct SpriteAnimList
{
    public List<Sprite> sprites;
    public float time;
    public int currentFrame;
}

// Состояние NPC
public enum NPCState { Normal, Target, Indulgence, Death, Player }

internal enum ClouderMode { Synchronized, ReplaceOldest, IgnoreOverflow }

internal enum QueueMode { IgnoreNew, PopOldest }
