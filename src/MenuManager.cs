/*
 * Stores the player name typed into the child input field in PlayerPrefs, both when editing ends
 * and again when the game starts, then loads Level01; QuitGame exits the application.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

public class MenuManager : MonoBehaviour
{
    private TMP_InputField inputField;
    // Start is called before the first frame update
    void Start()
    {
        inputField = GetComponentInChildren<TMP_InputField>();
        if (inputField != null)
        {
            inputField.onEndEdit.AddListener(SetPlayerName);
        }
        else
        {
            Debug.LogError("TMP_InputField component not found in the children of the GameObject.");
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void StartGame()
    {
        if (inputField != null)
        {
            // Saved again here so a name typed without ending the edit is still stored before the
            // scene changes.
            SetPlayerName(inputField.text);
        }
        SceneManager.LoadScene("Level01");
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    public void SetPlayerName(string name)
    {
        PlayerPrefs.SetString("PlayerName", name);
        Debug.Log("Player name set to: " + name);
    }
}
