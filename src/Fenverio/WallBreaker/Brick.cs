using UnityEngine;

namespace Fenverio.WallBreaker
{
	/// <summary>
	/// A breakable brick hit by a ball adds its points and is destroyed; breaking the last breakable
	/// one wins the level. An unbreakable brick stays and scores nothing.
	/// </summary>
	public class Brick : MonoBehaviour
	{
		public bool breakable = true;
		public int points = 10;

		private void OnCollisionEnter2D(Collision2D other)
		{
			if (!breakable || other.gameObject.GetComponent<Ball>() == null)
			{
				return;
			}
			GameManager.Instance.IncreaseScore(points);
			Destroy(gameObject);
			// This brick is still found until the end of the step, so it counts itself.
			int breakableLeft = 0;
			foreach (Brick brick in FindObjectsOfType<Brick>())
			{
				if (brick.breakable)
				{
					breakableLeft++;
				}
			}
			if (breakableLeft == 1)
			{
				GameManager.Instance.WinLevel();
			}
		}
	}
}
