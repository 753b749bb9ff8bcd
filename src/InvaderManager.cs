/*
 * Extends the WallBreaker GameManager for the invaders level, turning enemy kills into score,
 * speed-ups and the boss-then-win sequence.
 */
using UnityEngine;
using Fenverio.WallBreaker;
using UnityEngine.SceneManagement;

public class InvaderManager : GameManager
{

    public bool firstClean;
    void Start()
    {
        base.Start();
        Physics2D.IgnoreLayerCollision(8, 11);
        Physics2D.IgnoreLayerCollision(7, 8);
    }

    void FixedUpdate()
    {
        if (GameManager.lives <= 0 && canPlay)
        {
            LooseLevel();
        }
    }

    public void EnemyDestroyed(int scoreValue)
    {
        IncreaseScore(scoreValue);
        Ennemy.Instance.Accelerate(0.1f);
        // The -1 discounts the invader just hit, which bullet reports before destroying it.
        // Clearing the wave spawns the boss; after the boss dies, firstClean is true and the same
        // test wins the level.
        if (Ennemy.Instance.CountEnnemies() - 1 <= 0 && firstClean == true)
        {
            WinLevel();
        }
        else if (Ennemy.Instance.CountEnnemies() - 1 <= 0 && firstClean == false)
        {
            Ennemy.Instance.SpawnBoss();
        }
        StopInactivityTimer();
        StartInactivityTimer();
    }
}
