/*
 * Checks the Level02 shooter stage that follows a won Level01. It covers ship movement and fire
 * rate, per-row kill points, the formation's speed-up, turning and descent, enemy shots against
 * lives, the boss that follows the last invader, and restart. StartLevel02 clears Level01's three
 * bricks and waits 1.1 s. KillRows destroys both invaders of each listed row, waiting 0.76 s
 * before every shot so that the 0.75 s cooldown has passed. Score, lives and leaderboard size are
 * read from GameManager and XMLManager between steps.
 */
using Fenverio.WallBreaker;
using UnityEngine;
using Xunit;

public class InvaderTests : Play
{
    // Level01 won by its three bricks, then past Level02's ready panel.
    static void StartLevel02()
    {
        StartLevel01();
        Run("hit Ball \"Brick 1\"", "hit Ball \"Brick 2\"", "hit Ball \"Brick 3\"", "wait 1.1");
    }

    static void KillRows(params int[] rows)
    {
        // Rows have two columns, so each listed row adds two kills, and each bullet is hit
        // straight into its invader rather than flown there.
        foreach (int row in rows)
            foreach (int column in new[] { 1, 2 })
                Run("press Jump", "wait 0.76", $"hit \"Bullet(Clone)\" \"Invader {row}-{column}\"");
    }

    [Fact]
    public void ShipMovesAndFiresAtMostEvery075Seconds()
    {
        StartLevel01();
        // Without the wait past Level02's ready panel, half a second of held Jump must fire
        // nothing.
        Run("hit Ball \"Brick 1\"", "hit Ball \"Brick 2\"", "hit Ball \"Brick 3\"", "press Jump", "wait 0.5");
        Assert.Equal(0, Count("Bullet(Clone)"));
        Run("release Jump", "wait 0.6", "press Jump", "wait 0.02");
        // A fresh bullet appears at y -3.5.
        Assert.Equal(-3.5f, Find("Bullet(Clone)").transform.position.y, 2);
        Run("wait 0.7");
        // Holding fire 0.7 s more gives no second bullet, since that is under 0.75 s; 0.6 s later
        // a second one exists.
        Assert.Equal(1, Count("Bullet(Clone)"));
        Run("wait 0.1", "press Left", "wait 0.5");
        Assert.Equal(2, Count("Bullet(Clone)"));
        // Holding Left for 0.5 s must put the ship at x -5.
        Assert.Equal(-5, Find("Spaceship").transform.position.x, 2);
    }

    [Fact]
    public void KillsScoreByRowAndSpeedTheFormationUp()
    {
        StartLevel02();
        // Row 1 pays 30, falling by 5 per row to 10 for row 5.
        int[] points = { 30, 25, 20, 15, 10 };
        for (int row = 1; row <= 5; row++)
        {
            int before = GameManager.score;
            Run("press Jump", "wait 0.76", $"hit \"Bullet(Clone)\" \"Invader {row}-1\"");
            Assert.Equal(before + points[row - 1], GameManager.score);
            Assert.Null(Find($"Invader {row}-1"));
            Assert.Equal(0, Count("Bullet(Clone)"));
        }
        // The formation starts at speed 1 (see the turning test), and five kills must leave the
        // multiplier at 1.5 with the formation moving at 1.5 along x.
        Assert.Equal(1.5f, Ennemy.Instance.multiplier, 3);
        AssertNear(1.5f, 0, Velocity("Invaders"));
    }

    [Fact]
    public void InactivityTakesTenPointsButNotBelowZero()
    {
        StartLevel02();
        KillRows(1);
        // Level01's 30 plus two row-1 kills at 30 each gives 90, which holds after 2.9 idle
        // seconds and drops by ten by 3.1 s.
        Run("release Jump", "wait 2.9");
        Assert.Equal(90, GameManager.score);
        Run("wait 0.2");
        Assert.Equal(80, GameManager.score);
        // DecreaseScore stops at zero: 5 minus 10 gives 0.
        GameManager.score = 5;
        GameManager.Instance.DecreaseScore(10);
        Assert.Equal(0, GameManager.score);
    }

    [Fact]
    public void FormationTurnsAtTriggersShootsAndLosesLow()
    {
        StartLevel02();
        AssertNear(1, 0, Velocity("Invaders"));
        // Touching the right trigger must reverse the x direction and drop the formation, leaving
        // Invader 5-1 at y -1.
        Run("hit Invaders \"Right Trigger\"");
        AssertNear(-1, 0, Velocity("Invaders"));
        Assert.Equal(-1, Find("Invader 5-1").transform.position.y, 2);
        Run("hit Invaders \"Left Trigger\"");
        AssertNear(1, 0, Velocity("Invaders"));
        // Within 3 s the formation fires one shot, and no lost panel has opened yet.
        Run("wait 3");
        Assert.Equal(1, Count("Shot(Clone)"));
        Assert.Null(Find("Loose Panel"));
        // The third trigger touch must bring the formation low enough to open the lost panel.
        Run("hit Invaders \"Right Trigger\"");
        Assert.NotNull(Find("Loose Panel"));
    }

    [Fact]
    public void ShotsCostLivesAndTheLastLosesOnce()
    {
        StartLevel02();
        // A shot that hits the ship is removed and costs one life (3 to 2), while a shot entering
        // the dead zone is only removed.
        Run("wait 3", "hit \"Shot(Clone)\" Spaceship");
        Assert.Equal(0, Count("Shot(Clone)"));
        Assert.Equal(2, GameManager.lives);
        Run("wait 3", "enter \"Shot(Clone)\" \"Dead Zone\"");
        Assert.Equal(0, Count("Shot(Clone)"));
        int entries = XMLManager.instance.LoadScores().Count;
        // Two more ship hits take lives to 0, and the game must be lost only once, adding a single
        // leaderboard entry.
        Run("wait 3", "hit \"Shot(Clone)\" Spaceship", "wait 3", "hit \"Shot(Clone)\" Spaceship", "wait 1");
        Assert.NotNull(Find("Loose Panel"));
        Assert.Equal(entries + 1, XMLManager.instance.LoadScores().Count);
    }

    [Fact]
    public void LastInvaderBringsTheBossWhoFallsOnTheThirdHit()
    {
        StartLevel02();
        // With row 2 still alive there is no boss yet; clearing it moves the formation to (0, 5)
        // and spawns the boss at (0, 4), moving right at 10.
        KillRows(1, 3, 4, 5);
        Assert.Null(Find("Boss(Clone)"));
        KillRows(2);
        AssertNear(0, 5, Find("Invaders").transform.position);
        AssertNear(0, 4, Find("Boss(Clone)").transform.position);
        AssertNear(10, 0, Velocity("Boss(Clone)"));
        int shots = Count("Shot(Clone)");
        // The formation still fires every 3 s, though its rows are empty.
        string log = Logged("release Jump", "wait 2.1", "hit \"Boss(Clone)\" \"Right Trigger\"", "wait 1");
        // The boss's trigger touch must log no error and drop it from y 4 to 3.
        Assert.DoesNotContain("Error", log);
        Assert.Equal(shots + 1, Count("Shot(Clone)"));
        Assert.Equal(3, Find("Boss(Clone)").transform.position.y, 2);
        // Two bullet hits leave the boss alive; the third removes it, adds 100 and opens the win
        // panel.
        Run("press Jump", "wait 0.02", "hit \"Bullet(Clone)\" \"Boss(Clone)\"", "wait 0.76", "hit \"Bullet(Clone)\" \"Boss(Clone)\"", "wait 0.76");
        Assert.NotNull(Find("Boss(Clone)"));
        int score = GameManager.score;
        Run("hit \"Bullet(Clone)\" \"Boss(Clone)\"");
        Assert.Null(Find("Boss(Clone)"));
        Assert.Equal(score + 100, GameManager.score);
        Assert.NotNull(Find("Win Panel"));
    }

    [Fact]
    public void RestartDuringTheBossFightCreditsNothing()
    {
        StartLevel02();
        // Clearing all rows starts the boss fight, and restarting then must zero the score without
        // adding a leaderboard entry.
        KillRows(1, 2, 3, 4, 5);
        int entries = XMLManager.instance.LoadScores().Count;
        Run("click GameManager RestartGame");
        Assert.Equal(0, GameManager.score);
        Assert.Equal(entries, XMLManager.instance.LoadScores().Count);
    }
}
