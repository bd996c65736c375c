using UnityEngine;

/// <summary>
/// Sits on "MusicManager" and pauses or resumes the music that its AudioSource plays.
/// </summary>
public class MusicManager : MonoBehaviour
{
    // Pause music
    public void pauseMusic()
    {
        GetComponent<AudioSource>().Pause();
    }

    // Resume music
    public void resumeMusic()
    {
        GetComponent<AudioSource>().UnPause();
    }
}
