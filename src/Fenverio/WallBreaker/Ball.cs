/*
 * Keeps a ball waiting until the Jump button is pressed while GameManager allows play, then
 * launches it upward and holds its speed between launchSpeed and maxSpeed on each physics step.
 * Collisions play a random hit sound and nudge the ball off unbreakable bricks. ResetBall takes a
 * life and either ends the level or swaps the sprite and re-arms the kick-off.
 */
using UnityEngine;

namespace Fenverio.WallBreaker
{
	[RequireComponent(typeof(Rigidbody2D))]
	[RequireComponent(typeof(AudioSource))]
	public class Ball : MonoBehaviour
	{
		public Sprite[] sprites;
		SpriteRenderer ballRenderer;
		AudioSource hitAudio;
		public AudioClip[] hitSounds;
		public AudioClip kickSound;
		public float launchSpeed = 7;
		public float maxSpeed = 100;
		private Rigidbody2D body;
		private int livesLeft;
		bool needKickOff = true;

		// Use this for initialization
		void Start()
		{
			body = GetComponent<Rigidbody2D>();
			ballRenderer = GetComponent<SpriteRenderer>();
			hitAudio = GetComponent<AudioSource>();
		}

		void FixedUpdate()
		{
			if (!GameManager.Instance.canPlay)
			{
				body.simulated = false;
			}
			else
			{
				if (needKickOff && Input.GetButton("Jump"))
				{
					KickBall();
				}
			}
			// The upper clamp runs before the lower one, so if maxSpeed were below launchSpeed the
			// speed would end at launchSpeed. For example, speed 3 with launchSpeed 7 becomes 7 in
			// the same direction, while a zero velocity normalizes to zero and stays still.
			if (body.linearVelocity.magnitude > maxSpeed)
			{
				body.linearVelocity = body.linearVelocity.normalized * maxSpeed;
			}
			if (body.linearVelocity.magnitude < launchSpeed)
			{
				body.linearVelocity = body.linearVelocity.normalized * launchSpeed;
			}

			if (Input.GetKeyDown(KeyCode.W))
			{
				// Pressing W clones this ball at its position, moving 10% faster.
				GameObject gameObj = Instantiate(this.gameObject, transform.position, Quaternion.identity);
				Rigidbody2D rb = gameObj.GetComponent<Rigidbody2D>();
				rb.linearVelocity = body.linearVelocity * 1.1f;
			}
		} 

		private void OnCollisionEnter2D(Collision2D other)
		{
			if (hitAudio && GameManager.Instance.canPlay)
			{
				int audioSelected = Random.Range(0, hitSounds.Length);
				hitAudio.clip = hitSounds[audioSelected];
				hitAudio.Play();
			}
			AntiSoftLock(other);
		}

		public void KickBall()
		{
			if (kickSound)
			{
				hitAudio.clip = kickSound;
				hitAudio.Play();
			}
			transform.parent = null;
			body.simulated = true;
			body.linearVelocity = Vector2.up * launchSpeed;
			needKickOff = false;
		}

		public void SetDirection(float hitPoint)
		{
			// hitPoint sets the sideways share: hitPoint 1 gives a 45° heading, about (4.95, 4.95)
			// at launchSpeed 7.
			Vector2 direction = new Vector2(hitPoint, 1).normalized;
			body.linearVelocity = direction * launchSpeed;
		}
		public void ResetBall()
		{
			GameManager.Instance.Lives--;
			if (GameManager.Instance.Lives == 0)
			{
				GameManager.Instance.LooseLevel();
			}
			else
			{
				// One sprite per life lost: with 3 sprites and Lives now 2, index 1 is shown.
				ballRenderer.sprite = sprites[sprites.Length - GameManager.Instance.Lives];
				needKickOff = true;
			}
		}
		public void AntiSoftLock(Collision2D other)
		{
			if (other.gameObject.GetComponent<Brick>() && !other.gameObject.GetComponent<Brick>().breakable)
			{
				body.AddForce(Vector2.right * 0.2f, ForceMode2D.Impulse);
			}
		}
	}
}
