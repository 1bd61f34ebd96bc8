/*
 * Checks kick detection and the rhythm mode against synthetic clips. Thumps writes decaying 60 Hz
 * bursts into a silent buffer, Chart runs the analyzer to its end and returns the hit times, and
 * Near compares those times with the expected ones. The scene tests set Host.Clip before
 * Host.Open, advance play with Host.Type, and then inspect root objects named Enemy or the events
 * raised by DrumHit.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class AudioTests
{
    /// <summary>Silence of the given seconds, with a short low thump (60 Hz, 30 ms) at each time.</summary>
    static AudioClip Thumps(float seconds, params float[] at)
    {
        const int rate = 44100;
        var data = new float[(int)(seconds * rate)];
        foreach (float start in at)
            for (int i = 0; i < rate * 0.03f; i++)
                data[(int)(start * rate) + i] = 0.8f * MathF.Sin(2 * MathF.PI * 60 * i / rate) * MathF.Exp(-i / (rate * 0.01f));
        AudioClip clip = AudioClip.Create("thumps", data.Length, 1, rate, false);
        clip.SetData(data, 0);
        return clip;
    }

    static List<float> Chart(AudioClip clip)
    {
        var chart = new List<ChartEvent>();
        // MoveNext is called until the coroutine ends, so the chart is filled at once with no
        // frames stepped.
        for (var analysis = RuntimeKickAnalyzer.AnalyzeKickHitsCoroutine(clip, chart); analysis.MoveNext();) { }
        Assert.All(chart, kick => Assert.Equal((0, "kick"), (kick.lane, kick.type)));
        return chart.Select(kick => kick.hitTime).ToList();
    }

    static void Near(float[] expected, List<float> times)
    {
        Assert.Equal(expected.Length, times.Count);
        // Matching is by position, so the times must come back in the same order as expected, each
        // within 30 ms.
        for (int i = 0; i < times.Count; i++) Assert.InRange(times[i], expected[i] - 0.03f, expected[i] + 0.03f);
    }

    static List<Transform> Enemies() => StandIn.Roots.Where(go => go.name.StartsWith("Enemy")).Select(go => go.transform).ToList();

    [Fact]
    public void TheKickChartHasAnEventNearEachThumpAndNoneInSilence()
    {
        Near(new[] { 1f, 2f, 3f }, Chart(Thumps(4, 1, 2, 3)));
    }

    [Fact]
    public void TheKickChartKeepsNoTwoEventsCloserThanMinInterval()
    {
        // The thump 50 ms after the first must be dropped and the one 150 ms after it kept, so the
        // minimum interval lies between those two gaps.
        Near(new[] { 1f, 1.15f }, Chart(Thumps(2, 1, 1.05f, 1.15f)));
    }

    [Fact]
    public void TheRhythmModeSpawnsAnEnemyAtEachKickThatMovesInAndIsGoneAfterItsTime()
    {
        Host.Clip = Thumps(4, 1, 2);
        Host.Open("Rhythm");
        Host.Type("1.1");
        // At 1.1 s no enemy exists yet; by 1.4 s exactly one does.
        Assert.Empty(Enemies());
        Host.Type("0.3");
        Transform first = Enemies().Single();
        // The distance from x = 0 is used, so the check holds whichever side the enemy starts on.
        float spawnedAt = Math.Abs(first.position.x);
        Assert.InRange(spawnedAt, 7f, 8f);
        Host.Type("1");
        Assert.Equal(2, Enemies().Count);
        // One second later the first enemy must be more than 1.5 units closer to x = 0.
        Assert.True(Math.Abs(first.position.x) < spawnedAt - 1.5f);
        Host.Type("2.5");
        Assert.DoesNotContain(first, Enemies());
        Assert.Single(Enemies());
    }

    [Fact]
    public void WithoutAClipTheRhythmModeLogsItsErrorAndSpawnsNothing()
    {
        Host.Clip = null;
        TextWriter console = Console.Out;
        var log = new StringWriter();
        // Debug.LogError writes to Console with an "Error: " prefix, so capturing Console.Out
        // captures the log; the finally block restores the writer even if a step throws.
        Console.SetOut(log);
        try
        {
            Host.Open("Rhythm");
            Host.Type("3");
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.Contains("Error: Assegna clip", log.ToString());
        Assert.Empty(Enemies());
    }

    [Fact]
    public void DrumHitFindsEachThumpWhilePlayingAndNotTwiceWithinMinInterval()
    {
        Host.Clip = Thumps(3, 0, 1, 1.05f, 2);
        Host.Open("Rhythm");
        var hits = new List<float>();
        UnityEngine.Object.FindFirstObjectByType<DrumHit>().OnDrumHit += (time, intensity) =>
        {
            Assert.True(intensity > 1f);
            hits.Add(time);
        };
        // The thump at 0 s is not reported within the first 0.2 s, yet after 4.2 s in all the
        // reported times are 0, 1 and 2, with the one at 1.05 s left out.
        Host.Type("0.2");
        Assert.Empty(hits);
        Host.Type("4");
        Near(new[] { 0f, 1f, 2f }, hits);
    }
}
