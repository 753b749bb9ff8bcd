/*
 * Drives the brick-breaking Level01 through scripted steps passed to Run. It then checks paddle
 * and ball positions, velocities, score, lives, panel text and the saved leaderboard. Most tests
 * begin with StartLevel01 and look objects up by name with Find. A string returned by Run after a
 * show step is searched for scene, object and text lines. Some tests rely on persisted state: a
 * high-score key in PlayerPrefs and the highscores.xml file under persistentDataPath, read and
 * written through XMLManager.instance.
 */
using System.Collections.Generic;
using System.IO;
using Fenverio.WallBreaker;
using UnityEngine;
using Xunit;

public class BrickBreakerTests : Play
{
    /// <summary>
    /// One brick hit scores 10, then three dead-zone entries use up the three starting lives, so
    /// every caller ends on the lost panel with a score of 10.
    /// </summary>
    static void BreakBrickThenLose() =>
        Run("hit Ball \"Brick 1\"", "enter Ball \"Dead Zone\"", "enter Ball \"Dead Zone\"", "enter Ball \"Dead Zone\"");

    [Fact]
    public void PaddleCarriesTheWaitingBall()
    {
        StartLevel01();
        Run("press Right", "wait 0.5", "release Right");
        // After half a second of holding Right, the paddle must stand at x 5 to two decimals, and
        // the waiting ball must share its x exactly.
        Assert.Equal(5, Find("Paddle").transform.position.x, 2);
        Assert.Equal(Find("Paddle").transform.position.x, Find("Ball").transform.position.x);
    }

    [Fact]
    public void JumpKicksOnlyAfterTheDelay()
    {
        // Starts from the menu rather than StartLevel01, so the early Jump press falls within the
        // first half second, when the ball must still be at rest.
        Run("type Name Alice", "click Menu StartGame", "press Jump", "wait 0.5");
        AssertNear(0, 0, Velocity("Ball"));
        // By 1.1 s the ball must move straight up at 7 and be playing the Kick clip.
        Run("wait 0.6");
        AssertNear(0, 7, Velocity("Ball"));
        Assert.True(Find("Ball").GetComponent<AudioSource>().isPlaying);
        Assert.Equal("Kick", Find("Ball").GetComponent<AudioSource>().clip.name);
    }

    [Fact]
    public void PaddleSendsTheBallByWhereItHits()
    {
        StartLevel01();
        // The brief Left press shifts the paddle before the hit, and the expected (4.95, 4.95) has
        // a magnitude of about 7, the same speed as a straight launch, turned 45 degrees.
        Run("press Jump", "wait 0.02", "press Left", "wait 0.1", "release Left", "hit Ball Paddle");
        AssertNear(4.95f, 4.95f, Velocity("Ball"));
    }

    [Fact]
    public void BricksScoreAndTheLastOneWins()
    {
        StartLevel01();
        // Each brick is worth 10: Brick 1 is destroyed, while a wall hit leaves the score at 10
        // and the wall in place.
        Run("press Jump", "wait 0.02", "hit Ball \"Brick 1\"");
        Assert.Null(Find("Brick 1"));
        Assert.Contains("Score (-6, 4.5) \"Score: 10\"", Run("hit Ball Wall", "show"));
        Assert.NotNull(Find("Wall"));
        // After the wall bounce the ball must travel at (0.2, 7).
        AssertNear(0.2f, 7, Velocity("Ball"));
        // The third brick clears Level01: the scene becomes Level02, the score of 30 carries over,
        // and the GameManager singleton is now an InvaderManager.
        string level02 = Run("hit Ball \"Brick 2\"", "hit Ball \"Brick 3\"", "show");
        Assert.Contains("scene Level02", level02);
        Assert.Contains("\"Score: 30\"", level02);
        Assert.IsType<InvaderManager>(GameManager.Instance);
    }

    [Fact]
    public void MissesCostLivesUntilTheGameIsLost()
    {
        StartLevel01();
        // Jump is released before the miss, so the reset state can be checked: the ball goes back
        // under the paddle at y -3.75 with the Ball 2 sprite.
        Run("hit Ball \"Brick 1\"", "press Jump", "wait 0.1", "release Jump", "enter Ball \"Dead Zone\"");
        GameObject ball = Find("Ball");
        Assert.Equal(Find("Paddle").transform, ball.transform.parent);
        Assert.Equal(-3.75f, ball.transform.position.y, 2);
        Assert.Equal("Ball 2", ball.GetComponent<SpriteRenderer>().sprite.name);
        // A new launch must detach the ball from the paddle again.
        Run("press Jump", "wait 0.1", "release Jump");
        Assert.Null(ball.transform.parent);
        // One miss left 2 lives, and two IncreaseLife clicks still end at 3, so the count is
        // capped there.
        Run("click GameManager IncreaseLife", "click GameManager IncreaseLife");
        Assert.Equal(3, GameManager.lives);
        // Three more misses end the game: the ball is gone, and with no stored record the lost
        // panel reports a new high score.
        Run("enter Ball \"Dead Zone\"", "enter Ball \"Dead Zone\"", "enter Ball \"Dead Zone\"");
        Assert.Null(Find("Ball"));
        Assert.Equal("La honte ! \nTon score : 10\nNew High Score!", PanelText("Loose Panel"));
    }

    [Fact]
    public void RecordNotBeatenIsShownAndClearingIt()
    {
        // A stored record of 50 beats the 10-point game, so the panel must show that record
        // instead of the new-record line.
        PlayerPrefs.SetInt("AliceHighScore", 50);
        StartLevel01();
        BreakBrickThenLose();
        Assert.Equal("La honte ! \nTon score : 10\nHigh Score: 50", PanelText("Loose Panel"));
        // ClearHighScore removes the 50 before the replay, so the same 10 points count as a new
        // record.
        Run("click GameManager ClearHighScore", "click GameManager RestartGame");
        StartLevel01();
        BreakBrickThenLose();
        Assert.EndsWith("\nNew High Score!", PanelText("Loose Panel"));
    }

    [Fact]
    public void WAddsABallThatFliesOn()
    {
        StartLevel01();
        // W after launch must spawn exactly one extra ball, which keeps rising by more than 0.5
        // within the next 0.1 s.
        Run("press Jump", "wait 0.02", "press W", "wait 0.02");
        Assert.Equal(1, Count("Ball(Clone)"));
        float y = Find("Ball(Clone)").transform.position.y;
        Run("wait 0.1");
        Assert.True(Find("Ball(Clone)").transform.position.y > y + 0.5f);
    }

    [Fact]
    public void LostGameJoinsTheLeaderboard()
    {
        StartLevel01();
        BreakBrickThenLose();
        // Losing must write the leaderboard file, and ShowHighScore must list the entry as name:
        // score while closing the lost panel.
        Assert.True(File.Exists(Application.persistentDataPath + "/HighScores/highscores.xml"));
        Run("click GameManager ShowHighScore");
        Assert.Equal("High Scores\nAlice: 10\n", PanelText("High Score Panel"));
        Assert.Null(Find("Loose Panel"));
    }

    [Fact]
    public void LeaderboardKeepsTheBestTen()
    {
        StartLevel01();
        var scores = new List<HighScoreEntry>();
        // Eleven entries scoring 1 to 11 are saved: the panel lists them highest first, and
        // reloading returns ten, with P1 dropped.
        for (int i = 1; i <= 11; i++)
            scores.Add(new HighScoreEntry { name = "P" + i, score = i });
        XMLManager.instance.SaveScores(scores);
        Run("click GameManager ShowHighScore");
        Assert.StartsWith("High Scores\nP11: 11\nP10: 10\n", PanelText("High Score Panel"));
        Assert.DoesNotContain("P1: 1\n", PanelText("High Score Panel"));
        Assert.Equal(10, XMLManager.instance.LoadScores().Count);
    }

    [Fact]
    public void UnreadableLeaderboardIsEmptyAndLogged()
    {
        StartLevel01();
        Directory.CreateDirectory(Application.persistentDataPath + "/HighScores");
        // A file that is not XML must yield an empty list, shown as the bare header line, with an
        // error logged.
        File.WriteAllText(Application.persistentDataPath + "/HighScores/highscores.xml", "not xml");
        string log = Logged("click GameManager ShowHighScore");
        Assert.Equal("High Scores\n", PanelText("High Score Panel"));
        Assert.Contains("Error: Erreur lors du chargement des scores", log);
    }

    [Fact]
    public void RestartAfterALostGamePlaysAgain()
    {
        StartLevel01();
        BreakBrickThenLose();
        // RestartGame returns to Menu with the score at 0 and lives at 3, and the next Level01
        // must launch at 7 upward as usual.
        Assert.Contains("scene Menu", Run("click GameManager RestartGame", "show"));
        Assert.Equal(0, GameManager.score);
        Assert.Equal(3, GameManager.lives);
        StartLevel01();
        Assert.Null(Find("Ready Panel"));
        Run("press Jump", "wait 0.02");
        AssertNear(0, 7, Velocity("Ball"));
    }

    [Fact]
    public void BonusPlaysAndResets()
    {
        StartLevel01();
        // PlayBonus must show a playing video and a Quad child at (6, 0), and Reset must remove
        // both.
        Assert.Contains("Bonus (6, 0) video playing\n  Quad (6, 0)", Run("click Bonus PlayBonus", "show"));
        string reset = Run("click Bonus Reset", "show");
        Assert.DoesNotContain("Quad", reset);
        Assert.DoesNotContain("video playing", reset);
    }
}
