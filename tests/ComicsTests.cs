using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ComicsTests : World
{
    [Fact]
    public void Job7_ComicsClicksThroughImagesThenLoadsLevel1()
    {
        Load("Comics");
        var comics = Find<Comics>();
        var page = comics.GetComponent<Image>();
        var indicator = comics.Get<Image>("continueIndicatorImage");
        // The first click shows page 1 with the indicator hidden. The indicator is fully shown
        // within a second.
        Host.Click();
        Host.Step();
        Assert.Equal("comics 1", page.sprite.name);
        Assert.Equal(0f, indicator.color.a);

        Host.Run(1f);
        Assert.Equal(1f, indicator.color.a);
        Host.Click();
        Host.Run(0.4f);
        Assert.Equal("comics 2", page.sprite.name);
        Assert.Equal(0f, indicator.color.a);
        comics.PreviousImage();
        Host.Run(0.4f);
        Assert.Equal("comics 1", page.sprite.name);
        comics.NextImage();
        Host.Run(0.4f);
        Assert.Equal("comics 2", page.sprite.name);

        // The click is made only after the indicator has had its second.
        Host.Run(1f);
        Host.Click();
        Host.Run(1.1f);
        Assert.Equal("comics 3", page.sprite.name);
        // A click on the last page loads Level1 within one step.
        Host.Click();
        Host.Step();
        Assert.Equal("Level1", Host.scene);
    }
}
