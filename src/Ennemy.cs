/*
 * Moves the invader formation, whose rows are children of this object and whose invaders are
 * children of the rows. After the game's start delay the invaders head right, and each time the
 * formation touches a side trigger it steps down one unit and every invader reverses. A random
 * invader fires every three seconds, while InvaderManager calls Accelerate on each kill and uses
 * CountEnnemies and SpawnBoss to end the wave.
 */
using Fenverio.WallBreaker;
using UnityEngine;

public class Ennemy : MonoBehaviour
{
    /// <summary>
    /// Set in Start, so InvaderManager can reach the formation only after this object has started.
    /// </summary>
    public static Ennemy Instance;

    public float multiplier = 1f;
    public GameObject leftTrigger;
    public GameObject rightTrigger;

    public GameObject bullet; // Préfab de la balle

    public GameObject boss;

    [HideInInspector] public int ennemyCount;

    void Start()
    {
        Instance = this;
        Invoke("DelayedStart", Fenverio.WallBreaker.GameManager.Instance.startDelay);

    }

    /// <summary>
    /// Counts tagged invaders across all five rows plus any boss, storing the total in ennemyCount
    /// as well as returning it.
    /// </summary>
    public int CountEnnemies()
    {
        ennemyCount = GameObject.FindGameObjectsWithTag("First Row").Length;
        ennemyCount += GameObject.FindGameObjectsWithTag("Second Row").Length;
        ennemyCount += GameObject.FindGameObjectsWithTag("Third Row").Length;
        ennemyCount += GameObject.FindGameObjectsWithTag("Fourth Row").Length;
        ennemyCount += GameObject.FindGameObjectsWithTag("Fifth Row").Length;
        ennemyCount += GameObject.FindGameObjectsWithTag("Boss").Length;
        Debug.Log(ennemyCount);
        return ennemyCount;
    }

    void DelayedStart()
    {
        // Invaders start at speed multiplier, while the formation's own body starts at 1
        // regardless of it.
        foreach (Transform row in transform)
        {
            foreach (Transform enemy in row)
            {
                Rigidbody2D enemyRb = enemy.GetComponent<Rigidbody2D>();
                if (enemyRb != null)
                {
                    enemyRb.linearVelocity = new(1, 0);
                    enemyRb.linearVelocity *= multiplier;
                }
            }
        }

        GetComponent<Rigidbody2D>().linearVelocity = new Vector2(1f, 0f);

        InvokeRepeating("Shoot", 3f, 3f);
    }

    void OnCollisionEnter2D(Collision2D other)
    {
        // After ChangeSide flips each invader, the formation body is set to speed multiplier,
        // heading away from the trigger it hit.
        if (other.gameObject == rightTrigger || other.gameObject == leftTrigger)
        {
            ChangeSide();
            if (other.gameObject == rightTrigger)
            {
                GetComponent<Rigidbody2D>().linearVelocity = new Vector2(-1f, 0f);
                GetComponent<Rigidbody2D>().linearVelocity *= multiplier;
            }
            if (other.gameObject == leftTrigger)
            {
                GetComponent<Rigidbody2D>().linearVelocity = new Vector2(1f, 0f);
                GetComponent<Rigidbody2D>().linearVelocity *= multiplier;
            }
        }
        // Every collision, not only one with a trigger, checks all invaders; any at y -3 or below
        // loses the level while play is allowed.
        foreach (Transform row in transform)
        {
            foreach (Transform enemie in row)
            {
                Rigidbody2D myRb = enemie.GetComponent<Rigidbody2D>();
                Debug.Log(myRb.position.y);
                if (myRb.position.y <= -3)
                {
                    if (Fenverio.WallBreaker.GameManager.Instance.canPlay == true)
                    {
                        Fenverio.WallBreaker.GameManager.Instance.LooseLevel();
                    }
                }
            }
        }
    }

    void ChangeSide()
    {
        transform.position = new Vector2(transform.position.x, transform.position.y - 1);

        foreach (Transform row in transform)
        {
            foreach (Transform enemy in row)
            {
                Rigidbody2D enemyRb = enemy.GetComponent<Rigidbody2D>();
                if (enemyRb != null)
                {
                    // Normalizing then scaling by -multiplier flips direction and resets speed:
                    // (1.2, 0) with multiplier 1.2 becomes (-1.2, 0).
                    enemyRb.linearVelocity = enemyRb.linearVelocity.normalized * -multiplier;
                }
            }
        }
    }

    void Shoot()
    {
        // Random.Range with int bounds excludes the upper bound, so both indices stay within the
        // child counts. A row emptied by kills has no invader to fire, so that shot is skipped.
        Transform randomRow = transform.GetChild(Random.Range(0, transform.childCount));
        if (randomRow.childCount == 0) return;
        Transform randomEnemie = randomRow.GetChild(Random.Range(0, randomRow.childCount));
        Instantiate(this.bullet, randomEnemie.position, Quaternion.identity);


    }

    /// <summary>
    /// Adds increment to multiplier and rescales every velocity to that speed without changing
    /// direction; at 0.1 per kill, three kills from 1 give 1.3. A stopped body stays stopped, since
    /// a zero vector normalizes to zero.
    /// </summary>
    public void Accelerate(float increment)
    {
        multiplier += increment;

        foreach (Transform row in transform)
        {
            foreach (Transform enemy in row)
            {
                Rigidbody2D enemyRb = enemy.GetComponent<Rigidbody2D>();
                if (enemyRb != null)
                {
                    enemyRb.linearVelocity = enemyRb.linearVelocity.normalized * multiplier;
                }
            }
        }

        Rigidbody2D myRb = GetComponent<Rigidbody2D>();
        if (myRb != null)
        {
            myRb.linearVelocity = myRb.linearVelocity.normalized * multiplier;
        }
    }

    [HideInInspector]
    public void SpawnBoss()
    {
        // Stops the formation and moves it to y 5, just above the boss spawned at y 4.
        GetComponent<Rigidbody2D>().linearVelocity = new Vector2(0f, 0f);
        transform.position = new Vector2(0, 5);
        Instantiate(boss, new Vector2(0f, 4f), Quaternion.identity);
    }
}
