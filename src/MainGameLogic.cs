/*
 * Toggles the active state of the assigned car enter and car exit button objects. When LoseGame is
 * run as a coroutine, it waits three seconds of scaled time and then loads the scene at build
 * index 3.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Opsive.ThirdPersonController;
using UnityEngine.SceneManagement;

public class MainGameLogic : MonoBehaviour
{
    public GameObject carEnterButton;
    public GameObject carExitButton;
    
    // Use this for initialization
    void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}

    public void ActivateCarEnterButton()
    {
        carEnterButton.gameObject.SetActive(true);
    }

    public void DisableCarEnterButton()
    {
        carEnterButton.gameObject.SetActive(false);
    }

    public void ActivateCarExitButton()
    {
        carExitButton.gameObject.SetActive(true);
    }

    public void DisableCarExitButton()
    {
        carExitButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Calling this directly only returns an iterator and does nothing, so it must be passed to
    /// StartCoroutine.
    /// </summary>
    public IEnumerator LoseGame()
    {
        yield return new WaitForSeconds(3);
        SceneManager.LoadScene(3);

        
    }
}
