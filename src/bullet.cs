/*
 * Moves the player's bullet up at five units per second and scores what it hits on layer 7 by row
 * tag, from 30 for First Row down to 10 for Fifth Row.
 */
using UnityEngine;
using Fenverio.WallBreaker;

public class bullet : MonoBehaviour
{
    InvaderManager gameManager;
    void Start()
    {
        gameManager = FindObjectOfType<InvaderManager>();
        GetComponent<Rigidbody2D>().linearVelocity = new Vector2(0, 5);
        Physics2D.IgnoreLayerCollision(8, 11);
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.layer == 7)
        {
            switch (collision.gameObject.tag)
            {
                case "First Row":
                    // EnemyDestroyed runs before the invader is destroyed, which is why
                    // InvaderManager subtracts one from its count.
                    gameManager.EnemyDestroyed(30);
                    break;
                case "Second Row":
                    gameManager.EnemyDestroyed(25);
                    break;
                case "Third Row":
                    gameManager.EnemyDestroyed(20);
                    break;
                case "Fourth Row":
                    gameManager.EnemyDestroyed(15);
                    break;
                case "Fifth Row":
                    gameManager.EnemyDestroyed(10);
                    break;
            }

            Destroy(collision.gameObject);
            Destroy(gameObject);

            GameManager.Instance.StopInactivityTimer();
            GameManager.Instance.StartInactivityTimer();
        }
        // Any collision destroys the bullet, and a layer 7 object with another tag is removed
        // without score.
        Destroy(gameObject);
    }
}
