/*
 * Plays the handmade level and the Prototype scene through Host, with Text and Lives taken from
 * EndlessTests. Each test opens its scene, types keys and seconds, then checks the score text,
 * named objects, lives, Time.timeScale or GameData fields.
 */
using UnityEngine;
using Xunit;
using static EndlessTests;

public class HandmadeTests
{
    [Fact]
    public void TheLevelPlayedFromTheMenuEndsOnTheWinnerPanel()
    {
        Host.Open("MainMenu");
        // The keys and waits are spaced to meet each entry in turn, so the level ends with 3
        // points, all three lives and time stopped on the Winner panel.
        foreach (string line in new[] { "Handmade", "1", "d", "d", "4", "j", "j", "j", "4.3", "space", "5" }) Host.Type(line);
        Assert.NotNull(GameObject.Find("Winner"));
        Assert.Equal("3", Text("Score"));
        Assert.Equal(3, Lives());
        Assert.Equal(0f, Time.timeScale);
    }

    [Fact]
    public void AnEntryMatchedBeforeItsLifetimeScoresAtOnceAndIsRemoved()
    {
        Host.Open("HandmadeGameplay");
        Host.Type("1.1");
        // By 1.1 s the first entry exists as a clone of NewObst.
        Assert.NotNull(GameObject.Find("NewObst(Clone)"));
        // Hidden and shown again, the player keeps one set of key handlers: the first key only switches pose.
        var player = Object.FindFirstObjectByType<HandmadePlayer>();
        player.gameObject.SetActive(false);
        player.gameObject.SetActive(true);
        Host.Type("d");
        Assert.Equal(new Vector2Int(1, 0), player.GetPlayerStatus());
        Host.Type("d");
        // The second d matches the entry before its lifetime ends: the score becomes 1, GoodTime
        // appears and the clone is removed.
        Assert.Equal("1", Text("Score"));
        Assert.NotNull(GameObject.Find("GoodTime"));
        Assert.Null(GameObject.Find("NewObst(Clone)"));
    }

    [Fact]
    public void AClapEntryShowsTheClapHandsAndPoseZeroHidesThemAndScores()
    {
        Host.Open("HandmadeGameplay");
        Host.Type("d");
        Host.Type("9.3");
        // At 9.3 s the clap hands are up and nothing has scored; space selects pose 0, which hides
        // them and scores.
        Assert.NotNull(GameObject.Find("ClapHands"));
        Assert.Equal("0", Text("Score"));
        Host.Type("space");
        Assert.Null(GameObject.Find("ClapHands"));
        Assert.Equal("1", Text("Score"));
    }

    [Fact]
    public void MissedEntriesEndTheLevelInGameOver()
    {
        Host.Open("HandmadeGameplay");
        Host.Type("d");
        Host.Type("12.5");
        Assert.Equal(0, Lives());
        Assert.NotNull(GameObject.Find("GameOver"));
        Assert.Equal(0f, Time.timeScale);
    }

    [Fact]
    public void AfterTheWinTimeStaysStoppedAndThePauseKeyNoLongerChangesIt()
    {
        Host.Open("HandmadeGameplay");
        Host.Type("14");
        Assert.NotNull(GameObject.Find("Winner"));
        // After the win, p leaves timeScale at 0 and does not pause the audio.
        Host.Type("p");
        Assert.Equal(0f, Time.timeScale);
        Assert.False(AudioListener.pause);
    }

    [Fact]
    public void APrototypeMissKillsThePlayerAndTheKeysThenChangeNothing()
    {
        // GameData fields are static, so they are set before the scene opens to start from a known
        // pose, position and life.
        GameData.vivo = true;
        GameData.playerPose = "t";
        GameData.playerPosition = 0;
        Host.Open("Prototype");
        Host.Type("q");
        Host.Type("q");
        // Two presses of q move from pose t at 0 to pose a at 1.
        Assert.Equal(("a", 1), (GameData.playerPose, GameData.playerPosition));
        // Pose d is never a target.
        Host.Type("r");
        Host.Type("10");
        Assert.False(GameData.vivo);
        Host.Type("q");
        // After the miss, q no longer changes the pose that r set.
        Assert.Equal("d", GameData.playerPose);
    }
}
