/*
 * Catches objects entering its trigger. A ball is frozen, then either parked above the paddle when
 * lives remain or destroyed on its last life, before ResetBall counts the lost life; a miss sound
 * plays if a clip is set.
 */
using UnityEngine;

namespace Fenverio.WallBreaker
{
	[RequireComponent(typeof(AudioSource))]
	public class DeadZone : MonoBehaviour
	{
		private Ball ball;
		private Paddle paddle;
		AudioSource missAudio;

		private void Start()
		{
			missAudio = GetComponent<AudioSource>();
		}

		private void OnTriggerEnter2D(Collider2D other)
		{
			ball = other.gameObject.GetComponent<Ball>();
			if (ball != null)
			{
				ball.GetComponent<Rigidbody2D>().simulated = false;
				// Lives is checked before ResetBall decrements it, so the ball is kept only when
				// at least one life will remain afterwards.
				if (GameManager.Instance.Lives > 1)
				{
					paddle = FindObjectOfType<Paddle>();
					ball.transform.position = new Vector2(paddle.transform.position.x, paddle.transform.position.y + 0.25f);
					ball.transform.parent = paddle.transform;
				}
				else
				{
					Destroy(ball.gameObject);
				}
				ball.ResetBall();

				if (missAudio.clip != null)
				{
					missAudio.Play();
				}
			}
			if (other.gameObject.layer == 8)
			{
				Destroy(other.gameObject);
			}
		}
	}
}
