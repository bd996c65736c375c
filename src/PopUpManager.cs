using UnityEngine;

/// <summary>
/// Sits on "PopupCanvas" and shows its two spawn popups.
/// </summary>
public class PopUpManager : MonoBehaviour
{
    public GameObject spawnPopup;                   // Popup for spawning
    public GameObject videoSpawnPopup;              // Popup for spawning after a video

    public void DisplaySpawnPopup()
    {
        spawnPopup.SetActive(true);
    }

    public void DisplayVideoSpawnPopup()
    {
        videoSpawnPopup.SetActive(true);
    }
}
