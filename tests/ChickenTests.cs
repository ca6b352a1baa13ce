/*
 * Covers the gallery after sign-up: capturing chickens by clicking them, the icons, codes and
 * counter that follow, the info popup, the radar rings and the respawn countdown. The constructor
 * signs a new player up, so each test starts on the gallery with nothing captured. Popups and
 * rings are read through their x scale, where 0 means hidden or stopped and 1 means fully shown.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ChickenTests : SceneTest
{
    public ChickenTests()
    {
        SignUp();
    }

    [Fact]
    public void CapturingUnlocksIconCodeAndCounterAndTheFinalCodeOnlyAtTheEnd()
    {
        // Before any capture, the icon shows its chicken's radar sprite.
        Assert.Equal("WhiteChickenRadar", Get<Image>("WhiteIcon").sprite.name);
        Do("click WhiteChicken", "wait 1");
        Assert.False(Shown("WhiteIconLock"));
        Assert.Equal("Snowball", Text("EliminatedName"));
        // After one second, the eliminated popup has grown to full size.
        Assert.Equal(1f, Scale("EliminatedPopupPanel"));
        Assert.Equal("WHI-4821", Text("WhiteCodeText"));
        Assert.Equal("1/4", Text("ProgressText"));
        Do("click BrownChicken", "click BlackChicken");
        Assert.Equal("3/4", Text("ProgressText"));
        // The final code stays LOCKED until all four chickens are captured.
        Assert.Equal("LOCKED", Text("FinalCodeText"));
        Do("click GoldenChicken");
        Assert.Equal("4/4", Text("ProgressText"));
        Assert.Equal("HUNTRESS-2018", Text("FinalCodeText"));
    }

    [Fact]
    public void CodeButtonsShowForUnlockedCodesAfterTheNextSync()
    {
        Do("click WhiteChicken");
        // Code buttons change only on a sync, so one is started directly instead of waiting five
        // minutes.
        UserDataManager.Instance.UpdateChickenData();
        Do("wait 1");
        Assert.True(Shown("WhiteCodeButton"));
        Assert.False(Shown("BrownCodeButton"));
    }

    [Fact]
    public void IconOpensTheChickenInfoPopupAndCloseHidesIt()
    {
        Assert.Equal(0f, Scale("ChickenInfoPopupPanel"));
        Do("click BlackIcon", "wait 1");
        Assert.Equal("Shadow", Text("InfoName"));
        Assert.Equal("Arcade hall", Text("InfoLocation"));
        Assert.Equal(1f, Scale("ChickenInfoPopupPanel"));
        Do("click ChickenInfoPopupCloseButton", "wait 1");
        Assert.Equal(0f, Scale("ChickenInfoPopupPanel"));
    }

    [Fact]
    public void RadarRunsFewerRingsAsProximityRisesAndShowsTheTrackedChicken()
    {
        // A ring counts as running while its x scale is above zero.
        int Running() => Enumerable.Range(1, 4).Count(i => Scale("RadarRing" + i) > 0f);
        Do("wait 0.5");
        Assert.Equal(4, Running());
        // Near full proximity, after 1.7 seconds, at most two of the four rings still run.
        Do("set Radar CurrentProximity 0.99", "wait 1.7");
        Assert.InRange(Running(), 1, 2);
        Assert.False(Shown("RadarMystery"));
        // Tracking the golden chicken puts its radar sprite on the radar.
        Do("set ChickenTracker CurrentChicken GoldenChicken");
        Assert.Equal("GoldenChickenRadar", Get<Image>("RadarChickenImage").sprite.name);
        // At full proximity, the chicken image is hidden and the mystery mark is shown instead.
        Do("set Radar CurrentProximity 1");
        Assert.True(Shown("RadarMystery"));
        Assert.False(Get<Image>("RadarChickenImage").enabled);
    }

    [Fact]
    public void RespawnCountsDownInWholeSecondsThenTenthsThenHides()
    {
        Do("click RespawnButton");
        Assert.Equal("3", Text("RespawnText"));
        // The ring starts almost empty, 0.11 to two decimal places, while the text shows whole
        // seconds.
        Assert.Equal(0.11f, Get<Image>("RespawnRing").fillAmount, 2);
        Do("wait 2.4");
        // Once under one second, the text shows tenths instead of whole seconds.
        Assert.Equal("0.3", Text("RespawnText"));
        Do("wait 1");
        // A second later the countdown is over and the frame is removed.
        Assert.False(Shown("RespawnFrame"));
    }
}
