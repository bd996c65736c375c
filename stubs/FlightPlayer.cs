// Stand-ins for the plane player package's components that PlayerManager requires and calls: no
// flight. FlightView keeps the cameras that the player can switch between.
using System.Collections.Generic;
using UnityEngine;

public class PlayerController : MonoBehaviour { }

public class RadarSystem : MonoBehaviour { }

public class PlayerDead : MonoBehaviour { }

public class Indicator : MonoBehaviour
{
    public Camera[] CockpitCamera = new Camera[0];
}

public class FlightView : MonoBehaviour
{
    public List<GameObject> Cameras = new List<GameObject>();

    public void AddCamera(GameObject cam)
    {
        Cameras.Add(cam);
    }
}
