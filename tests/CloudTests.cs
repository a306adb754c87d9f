using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CloudTests : World
{
    /// <summary>
    /// Builds a clouder under a canvas. Slot i ends at x = i and variant i is named "Cloud i", so a
    /// slot's index can be read back from a cloud's position.
    /// </summary>
    private static Clouder Clouder(ClouderMode mode, int slots = 1, int max = 0, QueueMode queue = QueueMode.IgnoreNew, int variants = 1, bool match = false)
    {
        Clouder clouder = null;
        Host.Build(() => clouder = Scenes.Clouder("Clouds", Scenes.Make("Canvas").transform, mode, 0)
            .Set("cloudSlots", Enumerable.Range(0, slots).Select(i => new PointPair { end = new Vector3(i, 0) }).ToArray())
            .Set("maxQueueSize", max).Set("queueMode", queue).Set("matchSlotsWithVariants", match)
            .Set("cloudVariants", Enumerable.Range(0, variants).Select(i => Named(Scenes.Cloud(), $"Cloud {i}")).ToArray()));
        return clouder;
    }

    private static Cloud Named(Cloud cloud, string name)
    {
        cloud.name = name;
        return cloud;
    }

    // The texts in the order they were first seen over the given time.
    private static string Seen(float seconds)
    {
        var seen = "";
        Host.Run(seconds, () =>
        {
            // Each visible text not yet in the string is appended, which keeps first-seen order.
            // This relies on the texts being single, distinct letters. Returning false makes the
            // run last the whole time.
            seen += string.Concat(Clouds().Where(t => !seen.Contains(t)));
            return false;
        });
        return seen;
    }

    [Fact]
    public void Job12_CloudFadesInLivesFadesOutAndIsDestroyedAndRemoveEndsItEarly()
    {
        var clouder = Clouder(ClouderMode.Synchronized);
        clouder.CreateCloud("Привет");
        // The checks fall at 0.06, 0.26, 2.16 and 2.46 seconds. By then the cloud is more than
        // half faded in, still alive, and finally destroyed.
        Host.Run(0.06f);
        var cloud = Find<Cloud>();
        Assert.Equal(new[] { "Привет" }, Clouds());
        Host.Run(0.2f);
        Assert.True(cloud.GetComponent<Image>().color.a > 0.5f);
        Host.Run(1.9f);
        Assert.True(cloud);
        Host.Run(0.3f);
        Assert.False(cloud);

        clouder.CreateCloud("Пока");
        Host.Run(0.3f);
        // Remove has the cloud gone within 0.2 s instead of its full life.
        Find<Cloud>().Remove();
        Host.Run(0.2f);
        Assert.Empty(Clouds());

        // A cloud without its text and image set finds them itself before the clouder gives it the message.
        clouder.Set("cloudVariants", new[] { Scenes.Cloud().Set("tmp", null).Set("img", null) });
        clouder.CreateCloud("Снова");
        Host.Run(0.3f);
        Assert.Equal(new[] { "Снова" }, Clouds());
    }

    [Theory]
    [InlineData(nameof(QueueMode.IgnoreNew), "AB")]
    [InlineData(nameof(QueueMode.PopOldest), "CD")]
    public void QueueKeepsAtMostItsSizeDroppingNewOrOldest(string queue, string shown)
    {
        // One slot and a queue of two.
        var clouder = Clouder(ClouderMode.Synchronized, max: 2, queue: Enum.Parse<QueueMode>(queue));
        foreach (var message in new[] { "A", "B", "C", "D" })
            clouder.CreateCloud(message);
        // All four messages are queued before any frame runs. IgnoreNew keeps A and B. PopOldest
        // drops A and B as C and D arrive.
        Assert.Equal(shown, Seen(6f));
    }

    [Theory]
    [InlineData(nameof(ClouderMode.Synchronized), "A", "AB")]
    [InlineData(nameof(ClouderMode.ReplaceOldest), "B", "AB")]
    [InlineData(nameof(ClouderMode.IgnoreOverflow), "A", "A")]
    public void ModesWaitForAFreeSlotReplaceTheOldestOrIgnoreTheOverflow(string mode, string shownAtOnce, string shown)
    {
        var clouder = Clouder(Enum.Parse<ClouderMode>(mode));
        clouder.CreateCloud("A");
        Host.Run(0.2f);
        clouder.CreateCloud("B");
        Host.Run(0.3f);
        Assert.Equal(shownAtOnce, string.Concat(Clouds()));
        // A may or may not still be visible during Seen, so it is stripped and put first to count
        // it once.
        Assert.Equal(shown, "A" + Seen(4f).Replace("A", ""));
    }

    [Fact]
    public void VariantsMatchedToSlots()
    {
        var clouder = Clouder(ClouderMode.Synchronized, slots: 2, variants: 2, match: true);
        clouder.CreateCloud("A");
        clouder.CreateCloud("B");
        Host.Run(0.5f);
        // With matching on, a cloud at x = i must be the variant named "Cloud i".
        Assert.All(FindAll<Cloud>(), c => Assert.Equal($"Cloud {Mathf.RoundToInt(c.transform.localPosition.x)}", c.name));
        Assert.Equal(2, FindAll<Cloud>().Length);
    }

    [Theory]
    [InlineData(0, false, "No CloudVariants set.")]
    [InlineData(1, true, "Cloud slots and variants count don't match.")]
    public void BadSetUpIsLoggedAndSwitchesTheClouderOff(int variants, bool match, string error)
    {
        Clouder clouder = null;
        // The setup error is caught from the console output written while the clouder is built.
        Assert.Contains(error, Output(() => clouder = Clouder(ClouderMode.Synchronized, slots: 2, variants: variants, match: match)));
        Assert.False(clouder.gameObject.activeSelf);
    }
}
