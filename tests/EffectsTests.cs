/*
 * Checks the visual effects by sampling a value over repeated time steps and asserting its spread
 * and its bounds, for the torch light, the audience sway, the life icon pulse, the game-over panel
 * and the heart display.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class EffectsTests
{
    /// <summary>A value read after each of several steps of the given seconds.</summary>
    static List<float> Watch(System.Func<float> read, int times, string seconds) =>
        Enumerable.Range(0, times).Select(_ => { Host.Type(seconds); return read(); }).ToList();

    [Fact]
    public void TheTorchFlickersBetweenItsBaseAndBasePlusAmount()
    {
        Host.Open("HandmadeGameplay");
        Light torch = GameObject.Find("Torch").GetComponent<Light>();
        List<float> intensities = Watch(() => torch.intensity, 30, "0.1");
        // Thirty samples 0.1 s apart cover 3 s, and a spread above 0.05 shows that the light
        // really moves.
        Assert.True(intensities.Max() - intensities.Min() > 0.05f);
        Assert.All(intensities, i => Assert.InRange(i, 1f, 1.5f));
        Assert.InRange(torch.range, 5f, 7f);
    }

    [Fact]
    public void TheAudienceSwaysAndTurnsBackAfterTimerMax()
    {
        Host.Open("Endless");
        float start = GameObject.Find("Audience").transform.position.x;
        Host.Type("0.4");
        float swayed = GameObject.Find("Audience").transform.position.x;
        Host.Type("0.5");
        // The samples are taken at 0.4 s and 0.9 s; x first rises by more than 0.1 and then falls
        // by more than 0.1, so the turn comes between them.
        Assert.True(swayed > start + 0.1f);
        Assert.True(GameObject.Find("Audience").transform.position.x < swayed - 0.1f);
    }

    [Fact]
    public void LifeIconsPulseWithinTheirBounds()
    {
        Host.Open("Endless");
        Transform icon = GameObject.Find("Life1").transform;
        List<float> scales = Watch(() => icon.localScale.x, 40, "0.05");
        // Forty steps of 0.05 s cover 2 s; the scale must go beyond 0.15 either side of 1, yet
        // never beyond 0.23.
        Assert.True(scales.Max() > 1.15f && scales.Min() < 0.85f);
        Assert.All(scales, s => Assert.InRange(s, 0.77f, 1.23f));
    }

    [Fact]
    public void TheGameOverPanelGrowsWhileTimeIsStoppedThenShowsQuit()
    {
        Host.Open("Endless");
        Host.Type("30");
        Assert.Equal(0f, Time.timeScale);
        // Step sets deltaTime to dt times timeScale, so a panel that keeps growing with timeScale
        // at 0 can't be driven by scaled time.
        Assert.True(GameObject.Find("GameOver").transform.localScale.x > 3f);
        Assert.NotNull(GameObject.Find("Quit"));
    }

    [Fact]
    public void LivesShowsOneHeartPerLife()
    {
        Host.Open("Prototype");
        Assert.Equal(new[] { true, true, true, false }, Hearts());
        UnityEngine.Object.FindFirstObjectByType<Lives>().lives = 1;
        // lives is set directly, and a single 0.1 s step is enough for the hearts to follow it.
        Host.Type("0.1");
        Assert.Equal(new[] { true, false, false, false }, Hearts());
    }

    /// <summary>
    /// A heart counts as shown only if GameObject.Find locates it, so the fourth must stay absent
    /// at 3 lives.
    /// </summary>
    static bool[] Hearts() => Enumerable.Range(1, 4).Select(i => GameObject.Find($"Heart{i}") != null).ToArray();
}
