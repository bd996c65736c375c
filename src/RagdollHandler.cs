/*
 * Switches a character between animation and ragdoll physics. Start calls DisableRagdoll, which
 * caches the child rigidbodies and box and capsule colliders, makes the rigidbodies kinematic and
 * makes the colliders triggers. EnableRagdoll stops animation and movement, removes the root box
 * collider, frees the rigidbodies, makes the cached colliders solid and begins body removal. It
 * reuses the collider arrays filled by DisableRagdoll, so DisableRagdoll must run first.
 */
using UnityEngine;
using SWS;

public class RagdollHandler : MonoBehaviour
{
    private Component[] rigidbodies;
    private Component[] boxColliders;
    private Component[] capsuleColliders;

	// Use this for initialization
	void Start ()
    {
        DisableRagdoll();

	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}


    public void DisableRagdoll()
    {
        

        rigidbodies = GetComponentsInChildren<Rigidbody>();
        boxColliders = GetComponentsInChildren<BoxCollider>();
        capsuleColliders = GetComponentsInChildren<CapsuleCollider>();

        foreach (Rigidbody child in rigidbodies)
        {
            child.isKinematic = true;
        }

        foreach (BoxCollider child in boxColliders)
        {
            child.isTrigger = true;
        }

        foreach (CapsuleCollider child in capsuleColliders)
        {
            child.isTrigger = true;
        }

    }
    public void EnableRagdoll()
    {

        GetComponent<Animation>().enabled = false;
        GetComponent<CivilianLogic>().enabled = false;
        if (GetComponent<splineMove>())
        {
            GetComponent<splineMove>().enabled = false;
        }

        Destroy(GetComponent<BoxCollider>());

        rigidbodies = GetComponentsInChildren<Rigidbody>();
        

        foreach (Rigidbody child in rigidbodies)
        {
            child.isKinematic = false;
        }

        foreach (CapsuleCollider child in capsuleColliders)
        {
            child.isTrigger = false;
        }

        foreach (BoxCollider child in boxColliders)
        {
            child.isTrigger = false;
        }

        // The coroutine runs on this component, so disabling CivilianLogic above does not stop it.
        StartCoroutine(GetComponent<CivilianLogic>().RemoveBody());

    }

}
