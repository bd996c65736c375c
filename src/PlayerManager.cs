using UnityEngine;

[RequireComponent(typeof(PlayerController))]
[RequireComponent(typeof(RadarSystem))]
[RequireComponent(typeof(PlayerDead))]
[RequireComponent(typeof(Indicator))]

/// <summary>
/// This script controls the most important features of the player (player movement , radar and dead etc.)
/// </summary>

public class PlayerManager : MonoBehaviour
{

    [HideInInspector]
    public PlayerController PlayerControl; // player movement controller
    [HideInInspector]
    public Indicator Indicate;

    /// <summary>
    /// RequireComponent makes sure both components exist, and caching them in Awake sets them
    /// before Start reads them.
    /// </summary>
    void Awake()
    {
        Indicate = GetComponent<Indicator>(); // Handles many in-game system / configure the PlayerManger script first before starting the game
        PlayerControl = GetComponent<PlayerController>(); // Plane movement controller
    }
    // Use this for initialization
    void Start()
    {

        // Only the one FlightView returned here receives the cockpit cameras.
        FlightView Cam = (FlightView)FindObjectOfType(typeof(FlightView));
        // Adding some cameras to the list of the camera that player can use and select during the game.
        if (Indicate.CockpitCamera.Length > 0)
        {
            for (int i = 0; i < Indicate.CockpitCamera.Length; i++)
            {
                // Empty Inspector slots are skipped so that only assigned cameras reach AddCamera.
                if (Indicate.CockpitCamera[i] != null)
                {
                    Cam.AddCamera(Indicate.CockpitCamera[i].gameObject);

                }
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
    }
}
