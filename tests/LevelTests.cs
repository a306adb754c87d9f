/*
 * Loads Level1 and checks the platforms the level generator lays out, the NPCs it spawns, how they
 * stand, fall and flee, and the laser's cycle. Level1 loads the scene and can switch the laser off
 * for tests that need no deaths. Handlers are added to Level1Events' static events and save their
 * arguments for the asserts; the World constructor clears static delegates, so handlers do not
 * carry over between tests.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests : World
{
    [Fact]
    public void Job8_LevelGeneratorBuildsScalePlusOnePlatformsWithTheSetTrapdoors()
    {
        // Nineteen platforms from x -9 to 9, with plain platforms at both ends and two trapdoors,
        // one delayed and one linked trapdoor among them.
        var names = Platforms(out var generator);
        Assert.Equal(19, names.Count);
        Assert.Equal(2, names.Count(n => n == "Trapdoor"));
        Assert.Equal(1, names.Count(n => n == "Delayed trapdoor"));
        Assert.Equal(1, names.Count(n => n == "Linked trapdoor"));
        Assert.Equal("Platform", names[0]);
        Assert.Equal("Platform", names[18]);
        Assert.Equal(-9f, generator.transform.GetChild(0).position.x);
        Assert.Equal(9f, generator.transform.GetChild(18).position.x);
        // A second load with the same seed must give the same names in the same order, so the
        // layout depends only on the seed.
        Assert.Equal(names, Platforms(out _));
    }

    private static List<string> Platforms(out LevelGenerator generator)
    {
        Level1();
        generator = Find<LevelGenerator>();
        // The seed is set after the load but before the first Step.
        generator.seed = 12345;
        Host.Step();
        var platforms = generator.transform;
        return Enumerable.Range(0, platforms.childCount).Select(i => platforms.GetChild(i).name).ToList();
    }

    [Fact]
    public void TooManyTrapdoorsPrintsAndBuildsNothing()
    {
        LevelGenerator generator = null;
        Host.Build(() =>
        {
            generator = Scenes.Make("Level generator").AddComponent<LevelGenerator>();
            // One list serves as both platform kinds; a scale of 4 with 3 trapdoors must print the
            // error and leave the generator with no children.
            generator.NormalPlatforms = generator.Trapdoors = new List<GameObject> { Scenes.Platform("Platform") };
            generator.Scale = new Vector2Int(4, 1);
            generator.trapdoorCount = 3;
        });
        // Output swaps the console writer only while the step runs, so the message is caught from
        // that step alone.
        Assert.Contains("Too much trapdoors!", Output(Host.Step));
        Assert.Equal(0, generator.transform.childCount);
    }

    [Fact]
    public void Job9_SpawnedNpcsGetStatesSeedsLooksAndMarkers()
    {
        Level1();
        Host.Run(0.1f);
        var npcs = FindAll<Level1NPC>();
        // Eight NPCs with distinct seeds; only the player shows look 0, and any NPC that is not
        // Normal shows a marker coloured gold, soft red or green by state.
        Assert.Equal(8, npcs.Length);
        Assert.Single(npcs, n => n.state == NPCState.Player);
        Assert.Equal(2, npcs.Count(n => n.state == NPCState.Target));
        Assert.Equal(1, npcs.Count(n => n.state == NPCState.Indulgence));
        Assert.Equal(8, npcs.Select(n => n.seed).Distinct().Count());
        foreach (var npc in npcs)
        {
            var looks = npc.Get<List<GameObject>>("TextureTypes");
            Assert.Single(looks, l => l.activeSelf);
            Assert.Equal(npc.state == NPCState.Player, looks[0].activeSelf);
            var marker = npc.Get<SpriteRenderer>("targetState");
            Assert.Equal(npc.state != NPCState.Normal, marker.gameObject.activeSelf);
            if (npc.state != NPCState.Normal)
                Assert.Equal(npc.state == NPCState.Player ? Color.gold : npc.state == NPCState.Target ? Color.softRed : Color.green, marker.color);
        }
    }

    [Fact]
    public void Job9_NpcStandsOnPlatformsAndFallsToItsDeathWhereThereAreNone()
    {
        Level1(laser: false);
        Host.Run(2f);
        Assert.All(FindAll<Level1NPC>(), n => Assert.Equal(1f, n.transform.position.y, 1));

        var npc = FindAll<Level1NPC>().First(n => n.state == NPCState.Normal);
        Level1NPC dead = null;
        Level1Events.level1NPCDeathEvent += n => dead = n;
        // At x 12, past the last platform at x 9, the NPC falls; the death sound plays and the
        // death event carries this NPC, and it is destroyed after one more step.
        npc.transform.position = new Vector3(12, 1);
        Host.Run(1f, () => npc.transform.position.y < -0.1f);
        Assert.True(npc.Get<AudioSource>("deathSound").isPlaying);
        Host.Run(2f, () => dead != null);
        Assert.Same(npc, dead);
        Host.Step();
        // The == of Unity objects treats a destroyed object as null, so this holds once the NPC is
        // gone.
        Assert.True(npc == null);
    }

    [Fact]
    public void Job9_NpcsFleeToTheFarSideWhenTheLaserTurnsOn()
    {
        Level1(laser: false);
        Host.Run(1f);
        // The laser starts at x -8.9 on the left side, and every NPC must end up past x 3.
        Level1Events.CreateLazerActivatedEvent(-8.9f);
        Host.Run(8f);
        Assert.All(FindAll<Level1NPC>(), n => Assert.True(n.transform.position.x > 3f, $"{n.state} at {n.transform.position}"));

        // At its top speed an NPC's step (0.204) jumps over the spot it runs to: it stops there all the same.
        Level1Events.CreateLazerDeactivatedEvent();
        var npc = FindAll<Level1NPC>().First().Set("safeOffset", 4f);
        npc.speed = 10.2f;
        var spot = npc.Get<Bounds>("bounds").max.x - 2;
        // The offset 1.122 is five and a half steps of 0.204, so no step lands exactly on the
        // spot.
        npc.transform.position = new Vector3(spot - 1.122f, 1);
        Host.Run(0.3f);
        Level1Events.CreateLazerActivatedEvent(-8.9f);
        Host.Run(1f);
        Assert.False(npc.Get<bool>("moving"));
    }

    [Fact]
    public void Job10_LaserFadesInSweepsKillingWhatItTouchesFadesOutAndTurnsBack()
    {
        Level1();
        Find<SceneSwitcher>().gameObject.SetActive(false);
        Host.Run(0.1f);
        var npc = FindAll<Level1NPC>().First(n => n.state == NPCState.Normal);
        // Zero speed keeps this NPC at x 0 in the laser's path, so the sweep has to kill it.
        npc.speed = 0;
        npc.transform.position = new Vector3(0, 1);
        var laser = Find<LaserOfDeath>();
        var sprite = laser.GetComponent<SpriteRenderer>();
        float? activatedAt = null;
        var deactivated = false;
        var deaths = new List<Level1NPC>();
        Level1Events.lazerActivatedEvent += x => activatedAt = x;
        Level1Events.lazerDeactivatedEvent += _ => deactivated = true;
        Level1Events.level1NPCDeathEvent += deaths.Add;

        // For 2.8 s the laser neither fires nor shows; then it activates left of x -8, turns its
        // collider on at full alpha, and deactivates past x 2 with alpha 0 and the collider off.
        Host.Run(2.8f);
        Assert.Null(activatedAt);
        Assert.Equal(0f, sprite.color.a);
        Host.Run(1f, () => activatedAt != null);
        Assert.True(activatedAt < -8f);
        Host.Run(1f, () => laser.GetComponent<Collider2D>().enabled);
        Assert.Equal(1f, sprite.color.a);
        Host.Run(10f, () => deactivated);
        Assert.Contains(npc, deaths);
        Assert.Equal(0f, sprite.color.a);
        Assert.False(laser.GetComponent<Collider2D>().enabled);
        Assert.True(laser.transform.position.x > 2f);
        Host.Step();
        // One step after deactivation the laser is already past x 8.
        Assert.True(laser.transform.position.x > 8f);
    }
}
