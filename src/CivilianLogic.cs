using System.Collections;
using UnityEngine;

public class CivilianLogic : MonoBehaviour
{
    // Quick cleanup of the body once the ragdoll has fallen
    public IEnumerator RemoveBody()
    {
        yield return new WaitForSeconds(5);
        Destroy(this.gameObject);
    }
}
