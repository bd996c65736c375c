using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MoneyLogic : MonoBehaviour
{
    private bool moneyAdded;                // Used to determine if money was added
    public bool isStackOfCash;              // Used to determine if inidividual bill or stack

	// Use this for initialization
	void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
        // Rotate individual money
        if(isStackOfCash == false)
        {
            // Two degrees per frame, so spin speed follows the frame rate: 120 degrees a second at
            // 60 fps.
            this.transform.Rotate(0, 2, 0);
        }	
	}

    /// <summary>
    /// moneyAdded blocks a second payout from further contacts. A stack stays alive 15 more
    /// seconds, and Destroy only takes effect at frame end.
    /// </summary>
    private void OnCollisionEnter(Collision other)
    {
        // Check if player instance
        if(moneyAdded == false && other.gameObject.GetComponentInParent<Opsive.ThirdPersonController.RigidbodyCharacterController>())
        {
            // Add to total money and destroy
            if(isStackOfCash == false)
            {
                GameObject.Find("ScriptManager").GetComponent<MainGameUIManager>().UpdateCash();
                moneyAdded = true;
                Destroy(this.gameObject);
            }
            // Destroy setup and call splitting method
            else if (isStackOfCash == true)
            {
                GameObject.Find("ScriptManager").GetComponent<MainGameUIManager>().UpdateStackCash();
                moneyAdded = true;
                // This coroutine runs on this component and stops if this object is destroyed
                // first, so here the object is hidden rather than destroyed.
                StartCoroutine(GameObject.Find("ScriptManager").GetComponent<SpawnPointLogic>().GenerateStackOfCash(this.transform));
                foreach (Transform child in this.transform)
                {
                    // Every direct child must have a MeshRenderer.
                    child.GetComponent<MeshRenderer>().enabled = false;
                }
                StartCoroutine(DestroyObject());
            }
        }
    }

    IEnumerator DestroyObject()
    {
        // Quick cleanup
        yield return new WaitForSeconds(15);
        Destroy(this.gameObject);
    }
}
