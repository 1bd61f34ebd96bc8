/*
 * Plays the main menu and the Endless mode through Host, typing keys and seconds, then reads the
 * results from TextMeshPro texts, life icons, Time and root objects. Text and Lives are also used
 * by HandmadeTests through a static import.
 */
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using Xunit;

// The engine's state is static: tests run one at a time, each on a freshly loaded scene.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class EndlessTests
{
    /// <summary>
    /// A missing object fails the test with a null reference rather than an assertion.
    /// </summary>
    internal static string Text(string name) => GameObject.Find(name).GetComponent<TextMeshProUGUI>().text;
    /// <summary>
    /// Counts the life icons that can still be found, so 3 means full lives and 0 means none.
    /// </summary>
    internal static int Lives() => new[] { "Life1", "Life2", "Life3" }.Count(name => GameObject.Find(name) != null);

    [Fact]
    public void MenuButtonsLoadTheirScenesWithTimeRunningAndEscQuits()
    {
        bool quit = false;
        // Quit in this engine only raises quitting, so the flag records it without ending the
        // process.
        Application.quitting += () => quit = true;
        Host.Open("MainMenu");
        // timeScale is forced to 0 first, so the check after loading shows that the menu button
        // sets it back to 1.
        Time.timeScale = 0f;
        Host.Type("Endless");
        Assert.NotNull(UnityEngine.Object.FindFirstObjectByType<GameManager>());
        Assert.Equal(1f, Time.timeScale);

        Host.Open("MainMenu");
        Host.Type("Esc");
        Assert.True(quit);
    }

    [Fact]
    public void AnObstacleMatchedByPoseAndLaneScores()
    {
        Host.Open("Endless");
        GameObject obstacle = GameObject.Find("Obstacle(Clone)");
        // The first active child among the four gives the pose, with child 0 meaning pose 1.
        int pose = Enumerable.Range(1, 4).First(i => obstacle.transform.GetChild(i - 1).gameObject.activeSelf);
        // Lanes are 2 units apart, so x = -4 gives lane -2.
        int lane = (int)System.Math.Round(obstacle.transform.position.x / 2);
        // Poses 1 and 2 step left, 3 and 4 right: a moving pose is struck once, then once a lane.
        string[] keys = { "space", "d", "f", "j", "k" };
        // For example, with lane 2 and pose 3, mover is 4: k is pressed three times (one switch
        // and then two steps) and j then strikes pose 3.
        int mover = lane > 0 ? (pose == 3 ? 4 : 3) : (pose == 1 ? 2 : 1);
        for (int i = 0; lane != 0 && i <= System.Math.Abs(lane); i++) Host.Type(keys[mover]);
        Host.Type(keys[pose]);
        Assert.Equal("1", Text("Score"));
    }

    [Fact]
    public void ARepeatedPoseKeyStepsOneLaneAndStopsAtTheEdges()
    {
        Host.Open("Endless");
        var player = UnityEngine.Object.FindFirstObjectByType<PlayerController>();
        // Hidden and shown again, the player keeps one set of key handlers: the first key only switches pose.
        player.gameObject.SetActive(false);
        player.gameObject.SetActive(true);
        Host.Type("d");
        Assert.Equal(new Vector2Int(1, 0), player.GetPlayerStatus());
        for (int i = 0; i < 4; i++) Host.Type("d");
        // The status is (pose, lane): the extra presses stop at lane -2, and PlayerGfx sits at x =
        // -4, two units per lane.
        Assert.Equal(new Vector2Int(1, -2), player.GetPlayerStatus());
        Assert.Equal(-4f, GameObject.Find("PlayerGfx").transform.position.x);
        // The first k switches to pose 4, four presses cross from lane -2 to 2, and the last two
        // meet the edge.
        for (int i = 0; i < 7; i++) Host.Type("k");
        Assert.Equal(new Vector2Int(4, 2), player.GetPlayerStatus());
        Assert.Equal(4f, GameObject.Find("PlayerGfx").transform.position.x);
    }

    [Fact]
    public void ObstaclesSpawnFromOneLoopOnAnIntervalThatHoldsUntilAScoreStep()
    {
        Host.Open("Endless");
        // A clap moment shorter than the spawn wait: from 3 s to 3.5 s, with the next spawn due at 4 s.
        var manager = UnityEngine.Object.FindFirstObjectByType<GameManager>();
        // Reflection is needed because the field isn't public, and it is set before any frame has
        // run.
        typeof(GameManager).GetField("clapTimer", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(manager, 0.5f);
        Host.Type("3.9");
        // At 3.9 s the clap moment has scored once and no obstacle is out; by 4.1 s exactly one
        // has spawned.
        Assert.Equal("1", Text("Score"));
        Assert.Equal(0, Obstacles());
        Host.Type("0.2");
        Assert.Equal(1, Obstacles());
    }

    /// <summary>
    /// Spawned obstacles are the root clones named Obstacle(Clone).
    /// </summary>
    static int Obstacles() => StandIn.Roots.Count(go => go.name == "Obstacle(Clone)");

    [Fact]
    public void MissesCostLivesAndTheLastShowsGameOverAndStopsTime()
    {
        Host.Open("Endless");
        Host.Type("2.6");
        // After 2.6 s without input, one life is gone and no panel has appeared yet.
        Assert.Equal(2, Lives());
        Assert.Null(GameObject.Find("GameOver"));
        Host.Type("30");
        Assert.Equal(0, Lives());
        Assert.NotNull(GameObject.Find("GameOver"));
        Assert.Equal(0f, Time.timeScale);
    }

    [Fact]
    public void AtTheEndOfTheClapMomentPoseZeroScoresAndAnyOtherPoseCostsALife()
    {
        Host.Open("Endless");
        Host.Type("4.9");
        Assert.NotNull(GameObject.Find("ClapWarning"));
        int lives = Lives();
        Host.Type("0.2");
        // With no key pressed the player is still in pose 0, so the end of the clap moment scores
        // and keeps every life.
        Assert.Equal("1", Text("Score"));
        Assert.Equal(lives, Lives());
        Assert.Null(GameObject.Find("ClapWarning"));

        Host.Open("Endless");
        // k switches away from pose 0, so the same moment now costs a life.
        Host.Type("k");
        Host.Type("4.9");
        lives = Lives();
        Host.Type("0.2");
        Assert.Equal(lives - 1, Lives());
    }

    [Fact]
    public void ThePauseKeyStopsAndResumesTimeAndAudio()
    {
        Host.Open("Endless");
        Host.Type("p");
        Assert.Equal(0f, Time.timeScale);
        Assert.True(AudioListener.pause);
        float time = Time.time;
        Host.Type("5");
        // The clock only adds deltaTime, which is 0 while paused, so 5 s of steps leave Time.time
        // unchanged and cost no life.
        Assert.Equal(time, Time.time);
        Assert.Equal(3, Lives());
        Host.Type("p");
        Assert.Equal(1f, Time.timeScale);
        Assert.False(AudioListener.pause);
    }
}
