// Stand-ins for the car controller package: no car physics. RCC_CarControllerV3.speed is the
// driving input that the host sets, and RCC_Camera only holds the car it follows.
using UnityEngine;

public class RCC_CarControllerV3 : MonoBehaviour
{
    public float speed;
}

public class RCC_Camera : MonoBehaviour
{
    public Transform playerCar;
}
