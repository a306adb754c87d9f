/*
 * Builds a row of platform prefabs as children of this object. Awake picks a random seed, and
 * Start calls Generate. Generate places plain platforms at both ends and fills the slots between
 * them with a seeded random mix of plain platforms and three kinds of trapdoor, using the
 * requested counts. It then shifts the whole row left by half its length.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelGenerator : MonoBehaviour
{
    [Header("ObjectPrefabs")]
    public List<GameObject> NormalPlatforms;
    public List<GameObject> Trapdoors;
    public List<GameObject> DelayedTrapdoors;
    public List<GameObject> LinkedTrapdoors;


    [Header("GenerationSettings")]
    public int seed;

    public Vector2Int Scale;
    public int trapdoorCount;
    public int delayedTrapdoorCount;
    public int linkedTrapdoorCount;

    private void Awake()
    {
        seed = Random.Range(0, 999999);
    }

    private void Start()
    {
        Generate();
    }

    public void Generate()
    {
        // Two is subtracted for the plain platforms at x 0 and x Scale.x. A negative result means
        // the trapdoor counts do not fit, and generation stops before anything is placed.
        int normalPlatformCount = Scale.x - trapdoorCount - delayedTrapdoorCount - linkedTrapdoorCount - 2;
        if (normalPlatformCount < 0)
        {
            print("Too much trapdoors!");
            return;
        }

        // Seeding here makes the same seed produce the same layout.
        Random.InitState(seed);

        int specialPlatformCount = trapdoorCount + delayedTrapdoorCount + linkedTrapdoorCount;

        InstantiatePlatform(NormalPlatforms, 0);

        for (int i = 1; i < Scale.x; i++)
        {
            if (specialPlatformCount > 0)
            {
                // A slot becomes special with a probability equal to the share of specials still
                // remaining. For example, with 3 plain and 1 special left, the chance is 1 in 4.
                // Each placement lowers its own count.
                if (Random.Range(0, normalPlatformCount + specialPlatformCount) < specialPlatformCount)
                {
                    specialPlatformCount--;
                    List<int> specialTypes = new();
                    if (trapdoorCount > 0)
                    {
                        specialTypes.Add(0);
                    }
                    if (delayedTrapdoorCount > 0)
                    {
                        specialTypes.Add(1);
                    }
                    if (linkedTrapdoorCount > 0)
                    {
                        specialTypes.Add(2);
                    }
                    // The type is chosen evenly among types that still have a count above zero,
                    // regardless of how many of each remain.
                    int typeIndex = Random.Range(0, specialTypes.Count);
                    switch (specialTypes[typeIndex])
                    {
                        case 1:
                            InstantiatePlatform(DelayedTrapdoors, i);
                            delayedTrapdoorCount--;
                            break;
                        case 2:
                            InstantiatePlatform(LinkedTrapdoors, i);
                            linkedTrapdoorCount--;
                            break;
                        // Type 0, the plain trapdoor, is handled by the default case.
                        default:
                            InstantiatePlatform(Trapdoors, i);
                            trapdoorCount--;
                            break;
                    }
                    continue;
                }
            }
            InstantiatePlatform(NormalPlatforms, i);
            normalPlatformCount--;
        }

        InstantiatePlatform(NormalPlatforms, Scale.x);

        // The children move with the parent, so with Scale.x 10 the platforms at 0 to 10 shift to
        // -5 to 5 relative to the original position.
        transform.position += Vector3.left * Scale.x * 0.5f;
    }

    private void InstantiatePlatform(List<GameObject> platforms, float Xpos)
    {
        Instantiate(platforms[Random.Range(0, platforms.Count)], new Vector3(Xpos, 0, 0), transform.rotation, transform);
    }

    void Update()
    {

    }
}
