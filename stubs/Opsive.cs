// Stand-in for the third person controller package: only the two flags that the game's scripts set.
using UnityEngine;

namespace Opsive.ThirdPersonController
{
    public class RigidbodyCharacterController : MonoBehaviour
    {
        public bool checkedForSpawn;
        public bool optionSelected;
    }
}
