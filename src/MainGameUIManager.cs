using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Opsive.ThirdPersonController;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Swaps between walking and driving, and keeps the saved cash total and its text in step.
/// </summary>
public class MainGameUIManager : MonoBehaviour
{
    [HideInInspector]
    public GameObject newCar;                       // Used to determine if car is stopped completely
    [HideInInspector]
    public bool carExitBool;                        // Used to determine if player has left car
    public GameObject thirdPersonCanvas;            // Canvas for third person controllers
    public GameObject playerCamera;                 // Camera for main player
    public GameObject RCCCamera;                    // Camera for RCC 3rd party car controllers
    public GameObject player;                       // Main player
    public GameObject RCCCanvas;                    // Canvas for 3rd party car controller
    [HideInInspector]
    public GameObject carToDrive;                   // Car to interact with
    [HideInInspector]
    public string carName;                          // Name of car passed from parent to this part of game
    public GameObject[] car;                        // Cars that go in scene
    public Transform dummyLocation;                 // Location where player enters car
    public GameObject crosshair;                    // In game crosshair
    [HideInInspector]
    public int playerCash;                          // Amount of cash player has
    public Text cashText;                           // Text showing cash
    public GameObject pauseCanvas;                  // Canvas for pausing
    public GameObject videoAdButton;                // Button for video ad
    public GameObject pauseButton;                  // Canvus for pause

    // Use this for initialization
    void Start ()
    {
        // Pause player music
        GameObject.Find("MusicManager").GetComponent<MusicManager>().pauseMusic();
        // Load cash from prefs
        playerCash = PlayerPrefs.GetInt("playerCash");
        // Set text
        cashText.text = "" + playerCash;

        // Show ad after a while
        StartCoroutine(MaingameAD());
    }
	
	// Update is called once per frame
	void Update ()
    {
        // The exit button shows while the driven car's speed is 1 or less. When speed passes 1 the
        // button is hidden and carExitBool latches, until the car slows to 1 or less again.
        if (newCar != null)
        {
            if (newCar.GetComponent<RCC_CarControllerV3>().speed <= 1)
            {
                GetComponent<MainGameLogic>().ActivateCarExitButton();
                carExitBool = false;

            }

            if (newCar.GetComponent<RCC_CarControllerV3>().speed > 1 && carExitBool == false)
            {
                GetComponent<MainGameLogic>().DisableCarExitButton();
                carExitBool = true;
            }
        }
    }

    public void CarEnterButtonPressed()
    {
        // Disable 3rd person controller items
        pauseButton.gameObject.SetActive(false);
        thirdPersonCanvas.gameObject.SetActive(false);
        playerCamera.gameObject.SetActive(false);
        RCCCamera.gameObject.SetActive(true);
        RCCCanvas.gameObject.SetActive(true);
        player.transform.position = dummyLocation.position;
        GetComponent<MainGameLogic>().DisableCarEnterButton();

        // Destroys the car that the player interacted with from the scene
        if (carToDrive != null)
        {
            // Get position and rotation of the car that is about to be destroyed
            Transform carTransform = carToDrive.transform;
            Vector3 carPosition = carTransform.position;
            // Move the car to prepare for destruction and to prevent any instantiated objects from eating shit up 
            carTransform.position = new Vector3(carTransform.position.x, -13.6f, carTransform.position.z);
            // carTransform is the same Transform, not a copy, and Destroy only takes effect at the
            // end of the frame. The new car below is therefore placed at the position kept before
            // the move, with the old rotation.
            Destroy(carToDrive.gameObject);
            // carName must be one of the five names GetCarToInstantiate knows, or carToSpawn is
            // null.
            GameObject carToSpawn = GetCarToInstantiate(carName);
            newCar = Instantiate(carToSpawn, carPosition, carTransform.rotation);
            RCCCamera.GetComponent<RCC_Camera>().playerCar = newCar.transform;
        }

        GetComponent<SpawnPointLogic>().AddCar();
    }


    /// <summary>
    /// Five seconds after this call the car is destroyed. The exit button is hidden and newCar
    /// cleared at once, which ends the speed checks in Update.
    /// </summary>
    public void CarExitButtonPressed()
    {
        // Restore load controllers
        pauseButton.gameObject.SetActive(true);
        RCCCamera.gameObject.SetActive(false);
        RCCCanvas.gameObject.SetActive(false);
        thirdPersonCanvas.gameObject.SetActive(true);
        playerCamera.gameObject.SetActive(true);

        // Set player to the exit position
        EnableCrosshair();      // Enable In Game Crosshair
        // Only direct children are searched. With no ExitPosition the player stays at
        // dummyLocation, and with several the last one wins.
        foreach(Transform child in newCar.transform)
        {
            if(child.name == "ExitPosition")
            {
                player.transform.position = child.transform.position;
            }
        }
        // Destroy the car
        StartCoroutine(DestroyCar(newCar));
        GetComponent<MainGameLogic>().DisableCarExitButton();
        newCar = null;

    }


    // Finds which car to spawn
    public GameObject GetCarToInstantiate(string name)
    {
        // Unity names a spawned copy after its prefab plus "(Clone)", so car[0] to car[4] must
        // match SplineCar1 to SplineCar5 in that order. Any other name returns null.
        GameObject carToFind = null;

        // Checks which car is being passed
        if(name == "SplineCar1(Clone)")
        {
            carToFind = car[0];
        }

        if (name == "SplineCar2(Clone)")
        {
            carToFind = car[1];

        }
        if (name == "SplineCar3(Clone)")
        {
            carToFind = car[2];

        }
        if (name == "SplineCar4(Clone)")
        {
            carToFind = car[3];

        }
        if (name == "SplineCar5(Clone)")
        {
            carToFind = car[4];
        }

        // Returns the found car
        return carToFind;
    }

    // Quick cleanup
    public IEnumerator DestroyCar(GameObject car)
    {
        yield return new WaitForSeconds(5);
        Destroy(car);
    }

    // Allows for in game crosshair
    public void EnableCrosshair()
    {
        crosshair.GetComponent<Image>().enabled = true;
        foreach (Transform child in crosshair.transform)
        {
            child.GetComponent<Image>().enabled = true;
        }
    }

    // Updates player cash
    public void UpdateCash()
    {
        // Random.Range with ints excludes its maximum, so the + 1 makes this 40 to 100 inclusive.
        playerCash += Random.Range(40, 100 + 1);
        // Saved on every pickup under the key that Start reads back.
        PlayerPrefs.SetInt("playerCash", playerCash);
        PlayerPrefs.Save();
        cashText.text = "" + playerCash;
    }

    // Updates player cash (With a stack)
    public void UpdateStackCash()
    {
        // Same as UpdateCash, giving 300 to 500 inclusive.
        playerCash += Random.Range(300, 500 + 1);
        PlayerPrefs.SetInt("playerCash", playerCash);
        PlayerPrefs.Save();
        cashText.text = "" + playerCash;
    }


    // Calls for popup to show
    public void EnableSpawnPopup()
    {
        GameObject.Find("PopupCanvas").GetComponent<PopUpManager>().DisplaySpawnPopup();
        player.GetComponent<RigidbodyCharacterController>().checkedForSpawn = true;
        player.GetComponent<RigidbodyCharacterController>().optionSelected = true;
    }


    public void EnableVideoPopup()
    {
        GameObject.Find("PopupCanvas").GetComponent<PopUpManager>().DisplayVideoSpawnPopup();
        player.GetComponent<RigidbodyCharacterController>().checkedForSpawn = true;
        player.GetComponent<RigidbodyCharacterController>().optionSelected = true;
    }

    // Pause game
    public void pauseClicked()
    {
        pauseCanvas.gameObject.SetActive(true);
        // A timeScale of 0 also freezes physics and every WaitForSeconds coroutine. A scene load
        // does not reset it, so replay and the main menu set it back to 1.
        Time.timeScale = 0;

        // Show ads
        if(GameObject.Find("AdsInAppManager").GetComponent<AdsInappManager>().isRewardedVideoAvailable())
        {
            // Availability is checked once, at the moment of pausing.
            videoAdButton.gameObject.SetActive(true);
        }
        else
        {
            videoAdButton.gameObject.SetActive(false);
        }

        GameObject.Find("AdsInAppManager").GetComponent<AdsInappManager>().showInterstitialAd();
        
    }
    // Resume game
    public void resumeClicked()
    {
        pauseCanvas.gameObject.SetActive(false);
        Time.timeScale = 1;
    }
    // Replay game
    public void replayClicked()
    {
        Time.timeScale = 1;
        SceneManager.LoadScene(2);
    }
    // Main menu
    public void mainMenuClicked()
    {
        GameObject.Find("MusicManager").GetComponent<MusicManager>().resumeMusic();
        Time.timeScale = 1;
        // LoadScene finishes on the next frame, so the interstitial call below still runs in this
        // scene.
        SceneManager.LoadScene(1);
        GameObject.Find("AdsInAppManager").GetComponent<AdsInappManager>().showInterstitialAd();
    }

    public void VideoAdButtonPressed()
    {
        GameObject.Find("AdsInAppManager").GetComponent<AdsInappManager>().showRewardedVideo();

    }

    // Give ads a little time
    IEnumerator MaingameAD()
    {
        yield return new WaitForSeconds(10);
        GameObject.Find("AdsInAppManager").GetComponent<AdsInappManager>().showInterstitialAd();

    }
}
