/*
 * Falls at one unit per second; hitting the MainCharacter destroys it and costs one life, and
 * other contacts leave it in play.
 */
using UnityEngine;
using Fenverio.WallBreaker;

public class Shot : MonoBehaviour
{
    void Start()
    {
        GetComponent<Rigidbody2D>().linearVelocity = new Vector2(0, -1);
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.GetComponent<MainCharacter>() != null)
        {
            Destroy(gameObject);
            GameManager.Instance.Lives--;
        }
    }
}
