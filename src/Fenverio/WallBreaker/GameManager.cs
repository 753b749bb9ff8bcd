/*
 * Coordinates a level through a single instance set in Awake. Start reads the player name, loads
 * saved scores and shows the ready panel, then StartGame sets canPlay after startDelay seconds,
 * which Ball and DeadZone read. Score and lives are static, so they carry across scene loads until
 * RestartGame resets them. Winning or losing clears canPlay, plays a clip and records the score
 * both as a per-player PlayerPrefs best and as an entry appended to the XMLManager list.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace Fenverio.WallBreaker
{
	[RequireComponent(typeof(AudioSource))]
	public class GameManager : MonoBehaviour
	{
		public static GameManager Instance { get; set; }
		[HideInInspector] public bool canPlay;
		[HideInInspector] public MainCharacter mainCharacter; 
		public float startDelay;
		/// <summary>
		/// Static, so Lives reads and writes one value shared by every instance and kept when a new
		/// scene loads.
		/// </summary>
		[Range(1, 3)]public static int lives = 3;
		public AudioClip winSound;
		public AudioClip looseSound;
		AudioSource audioSource;
		public static int score;
		public float timer;
		public Text scoreText;
		public GameObject readyPanel, winPanel, loosePanel, HSPanel;
		private string initialText;
		private string playerName;
		public int Lives
		{
			get { return lives; }
			set { lives = value; }
		}

		private void Awake()
		{
			Instance = this;
		}
		private List<HighScoreEntry> scores;

		private Coroutine inactivityCoroutine;


		// Use this for initialization
		public virtual void Start()
		{
			playerName = PlayerPrefs.GetString("PlayerName");
			if (readyPanel == null)
			{
				Debug.LogError("readyPanel is not assigned in the Inspector");
			}
			else
			{
				Text readyPanelText = readyPanel.GetComponentInChildren<Text>();
				readyPanelText.text = "Ready " + playerName + " ? \n" + "(hit 'space' to kick the ball)";
			}
			scores = Load();
			audioSource = GetComponent<AudioSource>();
			if (scoreText == null)
			{
				Debug.LogError("scoreText is not assigned in the Inspector");
			}
			else
			{
				initialText = scoreText.text;
				scoreText.text = $"{initialText}{score}";
			}
			ResetGame();
		}

		public virtual void ResetGame()
		{
			readyPanel.SetActive(true);
			// Invoke looks up StartGame by name, so renaming that method breaks the delayed start.
			Invoke("StartGame", startDelay);
		}

		public virtual void StartGame()
		{
			canPlay = true;
			readyPanel.SetActive(false);
		}

		public void IncreaseScore(int scoreAdded)
		{
			score += scoreAdded;
			if (scoreText != null)
			{
				scoreText.text = $"{initialText}{score}";
			}
			else
			{
				Debug.LogError("scoreText is not assigned in the Inspector");
			}
		}
		public void StartInactivityTimer()
		{
			// Stopping first means repeated calls restart the countdown rather than stacking
			// several penalties.
			StopInactivityTimer();
			inactivityCoroutine = StartCoroutine(InactivityCountdown());
		}
		public void StopInactivityTimer()
		{
			if (inactivityCoroutine != null)
			{
				StopCoroutine(inactivityCoroutine);
				inactivityCoroutine = null;
			}
		}

		private IEnumerator InactivityCountdown()
		{
			// If nothing stops it within 3 seconds, the countdown takes 10 points once.
			yield return new WaitForSeconds(3f);
			DecreaseScore(10);
		}
		public void DecreaseScore(int penalty)
		{
			score -= penalty;
			// Floors at zero, e.g. score 4 with penalty 10 ends at 0.
			if (score < 0) score = 0;
			if (scoreText != null)
			{
				scoreText.text = $"{initialText}{score}";
			}
			else
			{
				Debug.LogError("scoreText is not assigned in the Inspector");
			}
		}
		public virtual void IncreaseLife()
		{
			// Caps lives at 3: from 2 it rises to 3, and from 3 it stays.
			if (lives <= 2)
			{
				lives++;
			}
		}


		public void WinLevel()
		{
			canPlay = false;
			PlaySound(winSound);
			HighScore();
			// Loads the next scene in build order when one exists; e.g. at index 2 of 3 scenes
			// there is none.
			if ( SceneManager.GetActiveScene().buildIndex + 1 < SceneManager.sceneCountInBuildSettings)
			{
				SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);

			}
			else
			{
				winPanel.SetActive(true); 
			}
			winPanel.SetActive(true); // Activer le panel de victoire
		}

		public void LooseLevel()
		{
			canPlay = false;
			PlaySound(looseSound);
			HighScore();
			loosePanel.SetActive(true); // Activer le panel de défaite
		}

		public void RestartGame()
		{
			// Statics survive scene loads, so they are reset by hand before returning to the first
			// scene.
			score = 0;
			lives = 3;
			SceneManager.LoadScene(0);
		}

		public void HighScore()
		{
			// PlayerPrefs.GetInt returns 0 for a missing key, so a player's first positive score
			// counts as a new high score; the key is the player name followed by HighScore.
			if (score > PlayerPrefs.GetInt(playerName + "HighScore"))
			{
				PlayerPrefs.SetInt(playerName + "HighScore", score);
				UpdatePanelText(loosePanel, "La honte ! \nTon score : " + score.ToString() + "\nNew High Score!");
			}
			else
			{
				UpdatePanelText(loosePanel, "La honte ! \nTon score : " + score.ToString() + "\nHigh Score: " + PlayerPrefs.GetInt(playerName + "HighScore").ToString());
			}
			scores = Load();
			// Each call appends one entry; nothing merges entries for the same player.
			scores.Add(new HighScoreEntry { name = playerName, score = score });
			Save(scores);
		}
		public void ClearHighScore ()
		{
			PlayerPrefs.DeleteKey(playerName + "HighScore");
			PlayerPrefs.Save();
		}

		void Save(List<HighScoreEntry> scores)
		{
			XMLManager.instance.SaveScores(scores);
		}

		List<HighScoreEntry> Load()
		{
			return XMLManager.instance.LoadScores();
		}
		public void ShowHighScore()
		{
			HSPanel.SetActive(true);
			Text hsText = HSPanel.GetComponentInChildren<Text>();
			hsText.text = "High Scores\n";
			scores = Load();
			// Sorts descending by score so the best entry is listed first.
			scores.Sort((x, y) => y.score.CompareTo(x.score));
			foreach (var scoreEntry in scores)
			{
				hsText.text += $"{scoreEntry.name}: {scoreEntry.score}\n";
			}
			loosePanel.SetActive(false);
			winPanel.SetActive(false);
		}

		public void PlaySound(AudioClip clip)
		{
			if (clip != null)
			{
				audioSource.PlayOneShot(clip);
			}
		}

		private void UpdatePanelText(GameObject panel, string text)
		{
			Text panelText = panel.GetComponentInChildren<Text>();
			panelText.text = text;
		}
	}
}
