using UnityEngine;

namespace Fenverio.WallBreaker
{
	/// <summary>
	/// The player's body: its Rigidbody2D moves along x by the Horizontal axis while the game can be
	/// played.
	/// </summary>
	[RequireComponent(typeof(Rigidbody2D))]
	public class MainCharacter : MonoBehaviour
	{
		public float speed = 10;
		protected Rigidbody2D mainCharacter;

		protected void Start()
		{
			mainCharacter = GetComponent<Rigidbody2D>();
			GameManager.Instance.mainCharacter = this;
		}

		protected void FixedUpdate()
		{
			float move = GameManager.Instance.canPlay ? Input.GetAxis("Horizontal") : 0;
			mainCharacter.linearVelocity = new Vector2(move * speed, 0);
		}
	}
}
