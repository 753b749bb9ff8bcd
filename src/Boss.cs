/*
 * Drives a boss that sweeps sideways at speed 10, steps down one unit at each side trigger and
 * fires every two seconds. Three hits from layer 11 destroy it, and its death reaches
 * InvaderManager as a 100-point kill with firstClean set, so that manager can declare the level
 * won.
 */
using Fenverio.WallBreaker;
using UnityEngine;
public class Boss : MonoBehaviour
{
    public float multiplier = 1f;
    private int lives = 3;
    private InvaderManager invaderManager; // Référence à InvaderManager
    private GameObject leftTrigger;
    private GameObject rightTrigger;

    public GameObject bullet; // Préfab de la balle
    // Start is called before the first frame update
    void Start()
    {
        invaderManager = FindObjectOfType<InvaderManager>(); // Initialisation de la référence

        GetComponent<Rigidbody2D>().linearVelocity = new Vector2(10f, 0f);

        InvokeRepeating("Shoot", 2f, 2f);

        // Ignores collisions between layers 8 and 12 globally, not just for this object.
        Physics2D.IgnoreLayerCollision(8, 12);

        leftTrigger = GameObject.Find("Left Trigger");
        rightTrigger = GameObject.Find("Right Trigger");

    }

    void OnCollisionEnter2D(Collision2D other)
    {
        if (other.gameObject == rightTrigger)
        {
            ChangeSide(-1);
        }
        else if (other.gameObject == leftTrigger)
        {
            ChangeSide(1);
        }

        if (other.gameObject.layer == 11)
        {
            lives--;
            if (lives <= 0)
            {
                Destroy(gameObject);
            }
        }
    }

    private void OnDestroy()
    {
        // Only a boss whose lives ran out counts, not one unloaded with its scene.
        if (lives > 0) return;
        invaderManager.firstClean = true;
        invaderManager.EnemyDestroyed(100);
    }
    /// <summary>
    /// side is -1 after the right trigger and 1 after the left. Spawned at y 4, the boss reaches y
    /// -3 on its seventh turn and loses the level if play is allowed.
    /// </summary>
    private void ChangeSide(int side)
    {
        Rigidbody2D myRb = GetComponent<Rigidbody2D>();
        myRb.linearVelocity = new Vector2(10 * side, myRb.linearVelocity.y);
        myRb.position = new Vector2(myRb.position.x, myRb.position.y - 1);

        if (myRb.position.y <= -3)
        {
            if (Fenverio.WallBreaker.GameManager.Instance.canPlay == true)
            {
                Fenverio.WallBreaker.GameManager.Instance.LooseLevel();
            }
        }
    }

    void Shoot()
    {
        Instantiate(this.bullet, transform.position, Quaternion.identity);
    }
}
