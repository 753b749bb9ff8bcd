using UnityEngine;
using UnityEngine.Video;
/// <summary>
/// Shows the first child (a quad) and plays the VideoPlayer on this object. Reset hides the quad
/// and stops playback.
/// </summary>
public class Bonus : MonoBehaviour
{
    private VideoPlayer videoPlayer;
    // Start is called before the first frame update
    void Start()
    {
        videoPlayer = GetComponent<VideoPlayer>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void PlayBonus()
    {
        // Depends on the quad being the first child, so the order of children in the hierarchy
        // matters.
        Transform quad = transform.GetChild(0); // Accessing the child directly by index
        if (quad != null)
        {
            quad.gameObject.SetActive(true);
            if (videoPlayer != null)
            {
                videoPlayer.Play();

            }
            else
            {
                Debug.LogError("VideoPlayer component is missing.");
            }
        }
        else
        {
            Debug.LogError("Quad child is missing.");
        }
    }

    /// <summary>
    /// Undoes PlayBonus: hides the first child and stops the video.
    /// </summary>
    public void Reset()
    {
        Transform quad = transform.GetChild(0); // Accessing the child directly by index
        if (quad != null)
        {
            quad.gameObject.SetActive(false);
            if (videoPlayer != null)
            {
                videoPlayer.Stop();

            }
            else
            {
                Debug.LogError("VideoPlayer component is missing.");
            }
        }
        else
        {
            Debug.LogError("Quad child is missing.");
        }
    }
}
