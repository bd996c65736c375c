using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sits on a child of a path car. GetComponentInParent finds the car's splineMove, and the parent
/// object is what gets handed over for driving.
/// </summary>
public class VehicleLogic : MonoBehaviour
{
    public GameObject[] wheels;
    private bool rotateWheels = true;
    private List<Collider> stoppedBy = new List<Collider>();    // The player and cars ahead holding this car

	// Use this for initialization
	void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
        // A car taken by the player is destroyed without its contact ending
        if (stoppedBy.RemoveAll(holder => holder == null) > 0 && stoppedBy.Count == 0)
        {
            GetComponentInParent<SWS.splineMove>().ChangeSpeed(4);
            rotateWheels = true;
        }
        // Rotate wheels
        if(rotateWheels == true)
        {
            RotateWheels();
        }
        // Stop wheels
        if (rotateWheels == false)
        {
            StopWheelRotation();
        }
    }

    // Method for rotating all wheels on the vehicle
    public void RotateWheels()
    {
        for(int i = 0; i < wheels.Length; i++)
        {
            // Ten degrees per frame about local x, so spin follows the frame rate: 600 degrees a
            // second at 60 fps.
            wheels[i].transform.Rotate(10, 0, 0);
        }
    }

    // Method for stopping all wheels on the vehicle
    public void StopWheelRotation()
    {
        for (int i = 0; i < wheels.Length; i++)
        {
            wheels[i].transform.Rotate(0, 0, 0);
        }
    }


    // On trigger, determine if main character is in front of car and object for switching between cars is reached
    public void OnTriggerEnter(Collider other)
    {
        // The player is recognised only by the exact object name "Doug". The parent's name is
        // stored because GetCarToInstantiate picks the drivable prefab by it.
        if(other.gameObject.name == "Doug")
        {
            GetComponentInParent<SWS.splineMove>().ChangeSpeed(0);
            rotateWheels = false;
            stoppedBy.Add(other);
            GameObject.Find("ScriptManager").GetComponent<MainGameLogic>().ActivateCarEnterButton();
            GameObject.Find("ScriptManager").GetComponent<MainGameUIManager>().carToDrive = this.transform.parent.gameObject;
            GameObject.Find("ScriptManager").GetComponent<MainGameUIManager>().carName = this.transform.parent.name;

        }

        // Prevents car from going into other car
        if(other.gameObject.name == "VehicleLogicGameObject" && Vector3.Dot(transform.parent.forward, other.transform.position - transform.position) > 0)
        {
            // When this trigger reaches the VehicleLogicGameObject of a car ahead, this car stops
            // until the contact ends; the car ahead drives on.
            GetComponentInParent<SWS.splineMove>().ChangeSpeed(0);
            rotateWheels = false;
            stoppedBy.Add(other);
        }

    }

    // Resume paths when player walks away
    public void OnTriggerExit(Collider other)
    {
        if (other.gameObject.name == "Doug")
        {
            // Speed resumes at a fixed 4, whatever it was before the stop, once no car ahead holds it.
            stoppedBy.Remove(other);
            if (stoppedBy.Count == 0)
            {
                GetComponentInParent<SWS.splineMove>().ChangeSpeed(4);
                rotateWheels = true;
            }
            GameObject.Find("ScriptManager").GetComponent<MainGameLogic>().DisableCarEnterButton();
            GameObject.Find("ScriptManager").GetComponent<MainGameUIManager>().carToDrive = null;
            GameObject.Find("ScriptManager").GetComponent<MainGameUIManager>().carName = null;

        }

        // Prevents car from going into other car
        if (other.gameObject.name == "VehicleLogicGameObject" && stoppedBy.Remove(other) && stoppedBy.Count == 0)
        {
            GetComponentInParent<SWS.splineMove>().ChangeSpeed(4);
            rotateWheels = true;
        }
    }

}
