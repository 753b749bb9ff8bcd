using UnityEngine;

namespace Fenverio.WallBreaker
{
	/// <summary>
	/// The brick breaker's MainCharacter. A ball that meets it leaves at an angle set by where it
	/// hit: the ball's x less the paddle's.
	/// </summary>
	public class Paddle : MainCharacter
	{
		private void OnCollisionEnter2D(Collision2D other)
		{
			Ball ball = other.gameObject.GetComponent<Ball>();
			if (ball != null)
			{
				ball.SetDirection(ball.transform.position.x - transform.position.x);
			}
		}
	}
}
