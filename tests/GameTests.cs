using System.IO;
using System.Linq;
using Opsive.ThirdPersonController;
using SWS;
using UnityEngine;
using Xunit;

// The engine stand-in is one global world.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test a job, each on the main-game scene as the host loads it.
/// </summary>
public class GameTests
{
    /// <summary>
    /// One writer for all tests; Load clears it, so Count sees only lines printed since the current
    /// test's load.
    /// </summary>
    static readonly StringWriter output = new StringWriter();

    /// <summary>
    /// Looks the object up on every call, so after a scene reload it returns the new scene's
    /// component rather than one held from before.
    /// </summary>
    static T Script<T>() where T : Component => GameObject.Find("ScriptManager").GetComponent<T>();
    static GameObject Doug => GameObject.Find("Doug");
    /// <summary>
    /// Trims each line, so "\r\n" endings and padding don't matter, and counts only whole-line
    /// matches: output "Ad: interstitial\r\nAd: interstitial\r\n" gives 2.
    /// </summary>
    static int Count(string line) => output.ToString().Split('\n').Count(l => l.Trim() == line);

    // Loads the scene as the host does and runs the frame in which its scripts start.
    static void Load()
    {
        // Redirection and clearing come before the load, so anything the scene prints from its
        // first frame is captured and earlier tests' lines are gone.
        System.Console.SetOut(output);
        output.GetStringBuilder().Clear();
        // A test that pauses leaves the scale at 0, which would freeze every timed step of the
        // next test.
        Time.timeScale = 1;
        Host.Register();
        Engine.LoadScene(MainScene.Index);
        Engine.Frame();
    }

    /// <summary>
    /// Takes the first VehicleLogic among the car's children; its object is the one that tests
    /// touch with Engine.Contact.
    /// </summary>
    static GameObject Trigger(GameObject car) => car.GetComponentsInChildren<VehicleLogic>()[0].gameObject;

    // The player walks up to the first path car and presses the enter button.
    static GameObject Enter()
    {
        // Child 0 of carParent is the first car spawned at start, a path car.
        GameObject car = Script<SpawnPointLogic>().carParent.transform.GetChild(0).gameObject;
        Engine.Contact(Doug, Trigger(car), true);
        Script<MainGameUIManager>().CarEnterButtonPressed();
        // The frame lets the swap happen; afterwards the returned path car is destroyed, so
        // callers reach the drivable car through ui.newCar.
        Engine.Frame();
        return car;
    }

    [Fact]
    public void StartSpawnsPeopleAndTrafficOnTheirNodesPausesMusicShowsCashAndAnAd()
    {
        // Set before Load so the start frame reads 250 into the cash text.
        PlayerPrefs.SetInt("playerCash", 250);
        Load();
        SpawnPointLogic spawner = Script<SpawnPointLogic>();

        splineMove[] walkers = spawner.people.GetComponentsInChildren<splineMove>();
        // The scene's nodes sit at x = 10 times their index, so the walkers start on nodes 1 and 5
        // at x 10 and 50.
        Assert.Equal(new[] { (1, 10f), (5, 50f) }, walkers.Select(w => (w.startPoint, w.transform.position.x)));
        Assert.All(walkers, w => Assert.True(w.pathContainer == spawner.path && w.moveToPath));
        splineMove[] traffic = spawner.carParent.GetComponentsInChildren<splineMove>();
        Assert.Equal(new[] { ("CarPath1", 6, 60f), ("CarPath2", 1, 10f) }, traffic.Select(c => (c.pathContainer.name, c.startPoint, c.transform.position.x)));
        Engine.Run(1);
        // After one second every mover has left its start node; the car from node 6 is no longer
        // at x 60.
        Assert.All(walkers.Concat(traffic), m => Assert.NotEqual(m.startPoint * 10f, m.transform.position.x));

        Assert.False(GameObject.Find("MusicManager").GetComponent<AudioSource>().isPlaying);
        Assert.Equal("250", Script<MainGameUIManager>().cashText.text);
        // The first interstitial comes between 8.9 and 9.1 seconds after start, and only once.
        Engine.Run(8.9f);
        Assert.Equal(0, Count("Ad: interstitial"));
        Engine.Run(0.2f);
        Assert.Equal(1, Count("Ad: interstitial"));
    }

    [Fact]
    public void AddCivilianSpawnsNearestThePlayerAndAddSwatAtTheTransform()
    {
        Load();
        SpawnPointLogic spawner = Script<SpawnPointLogic>();
        spawner.addCivilian();
        spawner.AddSwat(GameObject.Find("Bill1").transform);

        // Children 0 and 1 are the two walkers spawned at start, so the added civilian is child 2
        // and the swat child 3.
        Transform civilian = spawner.people.GetChild(2), swat = spawner.people.GetChild(3);
        Assert.Equal((50f, 5), (civilian.position.x, civilian.GetComponent<splineMove>().startPoint));
        Assert.Equal(("Swat(Clone)", GameObject.Find("Bill1").transform.position), (swat.name, swat.position));
    }

    [Fact]
    public void ThePlayerStopsAPathCarAndWalkingAwayResumesIt()
    {
        Load();
        GameObject car = Script<SpawnPointLogic>().carParent.transform.GetChild(0).gameObject;
        GameObject wheel = car.GetComponentsInChildren<VehicleLogic>()[0].wheels[0];
        Engine.Contact(Doug, Trigger(car), true);
        Vector3 stoppedAt = car.transform.position;
        // Wheel turning shows in rotation.x, which holds degrees in the stub's Quaternion.
        float wheelAngle = wheel.transform.rotation.x;
        Engine.Run(1);

        // While the player touches the trigger, neither the car nor its wheel moves in a full
        // second.
        Assert.Equal((stoppedAt, wheelAngle), (car.transform.position, wheel.transform.rotation.x));
        Assert.True(Script<MainGameLogic>().carEnterButton.activeSelf);
        Assert.Equal((car, car.name), (Script<MainGameUIManager>().carToDrive, Script<MainGameUIManager>().carName));

        Engine.Contact(Doug, Trigger(car), false);
        Engine.Frame();
        // Ending the touch restores speed 4 and clears the enter button and the car the UI would
        // drive.
        Assert.Equal(4, car.GetComponent<splineMove>().speed);
        Assert.NotEqual(wheelAngle, wheel.transform.rotation.x);
        Assert.False(Script<MainGameLogic>().carEnterButton.activeSelf);
        Assert.Equal((null, null), (Script<MainGameUIManager>().carToDrive, Script<MainGameUIManager>().carName));

        // Only the car behind stops, and it drives on when neither the player nor the car ahead
        // holds it, also when that car is taken.
        GameObject other = Script<SpawnPointLogic>().carParent.transform.GetChild(1).gameObject;
        // Same heading and one unit along the car's forward puts other ahead, so car is the one
        // behind.
        other.transform.rotation = car.transform.rotation;
        other.transform.position = car.transform.position + car.transform.forward;
        Engine.Contact(Trigger(car), Trigger(other), true);
        Assert.Equal((0f, 4f), (car.GetComponent<splineMove>().speed, other.GetComponent<splineMove>().speed));
        // A stop held by the player outlasts the end of the car-ahead contact, and the reverse
        // holds at 275–277.
        Engine.Contact(Doug, Trigger(car), true);
        Engine.Contact(Trigger(car), Trigger(other), false);
        Assert.Equal(0, car.GetComponent<splineMove>().speed);
        Engine.Contact(Trigger(car), Trigger(other), true);
        Engine.Contact(Doug, Trigger(car), false);
        Assert.Equal(0, car.GetComponent<splineMove>().speed);
        Engine.Contact(Doug, Trigger(other), true);
        Script<MainGameUIManager>().CarEnterButtonPressed();
        Engine.Frame();
        Engine.Frame();
        Assert.Equal(4, car.GetComponent<splineMove>().speed);
    }

    [Fact]
    public void EnteringACarSwapsToDrivingAndTheDrivableCar()
    {
        Load();
        MainGameUIManager ui = Script<MainGameUIManager>();
        Transform road = Script<SpawnPointLogic>().carParent.transform.GetChild(0);
        // The drivable car must appear where the path car stood, so the path car is moved to a
        // known spot first.
        road.position = new Vector3(15, 2, 25);
        GameObject car = Enter();

        // A destroyed object tests false; entering removes the path car.
        Assert.False(car);
        // Index 9 of "SplineCar3(Clone)" is '3', so the expected drivable car is "Car3(Clone)".
        Assert.Equal("Car" + car.name.Substring(9, 1) + "(Clone)", ui.newCar.name);
        Assert.Equal(new Vector3(15, 2, 25), ui.newCar.transform.position);
        Assert.Same(ui.newCar.transform, ui.RCCCamera.GetComponent<RCC_Camera>().playerCar);
        // Pause button, on-foot canvas and player camera go off; the driving camera and canvas
        // come on.
        Assert.Equal(new[] { false, false, false, true, true }, new[] { ui.pauseButton, ui.thirdPersonCanvas, ui.playerCamera, ui.RCCCamera, ui.RCCCanvas }.Select(g => g.activeSelf));
        Assert.Equal(ui.dummyLocation.position, Doug.transform.position);
        // A replacement path car is added as the last child and must move within a second.
        splineMove added = Script<SpawnPointLogic>().carParent.GetComponentsInChildren<splineMove>().Last();
        Vector3 addedAt = added.transform.position;
        Engine.Run(1);
        Assert.NotEqual(addedAt, added.transform.position);
    }

    [Fact]
    public void TheExitButtonShowsOnlyWhileTheCarIsAtSpeedOneOrLess()
    {
        Load();
        Enter();
        GameObject exit = Script<MainGameLogic>().carExitButton;
        RCC_CarControllerV3 driven = Script<MainGameUIManager>().newCar.GetComponent<RCC_CarControllerV3>();
        Assert.True(exit.activeSelf);
        // Each speed needs a frame before the button reflects it: 1.5 hides it, exactly 1 shows
        // it, 2 hides it.
        driven.speed = 1.5f;
        Engine.Frame();
        Assert.False(exit.activeSelf);
        driven.speed = 1;
        Engine.Frame();
        Assert.True(exit.activeSelf);
        driven.speed = 2;
        Engine.Frame();
        Assert.False(exit.activeSelf);
    }

    [Fact]
    public void ExitingPutsThePlayerBesideTheCarAndRemovesItLater()
    {
        Load();
        Enter();
        MainGameUIManager ui = Script<MainGameUIManager>();
        GameObject car = ui.newCar;
        ui.CarExitButtonPressed();

        Assert.Equal(new[] { true, true, true, false, false }, new[] { ui.pauseButton, ui.thirdPersonCanvas, ui.playerCamera, ui.RCCCamera, ui.RCCCanvas }.Select(g => g.activeSelf));
        Assert.All(ui.crosshair.GetComponentsInChildren<UnityEngine.UI.Image>(), image => Assert.True(image.enabled));
        // The player is placed at the driven car's first child.
        Assert.Equal(car.transform.GetChild(0).position, Doug.transform.position);
        // The left car survives 4.9 seconds and is gone by 5.1.
        Engine.Run(4.9f);
        Assert.True(car);
        Assert.False(Script<MainGameLogic>().carExitButton.activeSelf);
        Engine.Run(0.2f);
        Assert.False(car);
    }

    [Fact]
    public void CashPaysOnceIsSavedAndAStackComesBack()
    {
        Load();
        // Cash persists in the prefs file across tests, so the start value is read rather than
        // assumed.
        int cash = PlayerPrefs.GetInt("playerCash");
        GameObject bill = GameObject.Find("Bill1"), stack = GameObject.Find("StackOfCash");
        Engine.Contact(Doug, bill, true);
        // A second touch of the same bill must not pay again.
        Engine.Contact(Doug, bill, true);
        int paid = PlayerPrefs.GetInt("playerCash") - cash;
        Assert.InRange(paid, 40, 100);
        // Paying saves at once: the file already holds "playerCash=" plus the new total.
        Assert.Contains("playerCash=" + (cash + paid), File.ReadAllLines("PlayerPrefs.txt"));
        Assert.Equal("" + (cash + paid), Script<MainGameUIManager>().cashText.text);
        Engine.Frame();
        Assert.False(bill);

        Engine.Contact(Doug, stack, true);
        Engine.Contact(Doug, stack, true);
        Assert.InRange(PlayerPrefs.GetInt("playerCash") - cash - paid, 300, 500);
        // The taken stack is hidden, not removed; it is destroyed between 14.9 and 15.1 seconds.
        Assert.All(stack.GetComponentsInChildren<MeshRenderer>(), r => Assert.False(r.enabled));
        Engine.Run(14.9f);
        Assert.True(stack);
        Engine.Run(0.2f);
        Assert.False(stack);
        Transform made = GameObject.Find("Cash").transform.GetChild(1);
        // The replacement stack is a clone at the taken stack's position.
        Assert.Equal(("StackOfCash(Clone)", stack.transform.position), (made.name, made.position));
        Assert.Equal(2, GameObject.Find("Cash").transform.childCount);
    }

    [Fact]
    public void PauseResumeReplayAndMainMenu()
    {
        Load();
        MainGameUIManager ui = Script<MainGameUIManager>();
        ui.pauseClicked();
        // Pausing stops time; the video ad button stays hidden until a rewarded video is ready.
        Assert.Equal((0f, true, false), (Time.timeScale, ui.pauseCanvas.activeSelf, ui.videoAdButton.activeSelf));
        GameObject.Find("AdsInAppManager").GetComponent<AdsInappManager>().rewardedVideoReady = true;
        ui.pauseClicked();
        Assert.True(ui.videoAdButton.activeSelf);
        // Each pause shows one interstitial, so two pauses give 2.
        Assert.Equal(2, Count("Ad: interstitial"));
        ui.resumeClicked();
        Assert.Equal((1f, false), (Time.timeScale, ui.pauseCanvas.activeSelf));

        PlayerPrefs.SetInt("playerCash", 77);
        ui.pauseClicked();
        ui.replayClicked();
        Engine.Frame();
        // Replay reloads scene 2 after a frame with time running again and the cash text read from
        // prefs, 77.
        Assert.Equal((1f, 2, "77"), (Time.timeScale, Engine.SceneIndex, Script<MainGameUIManager>().cashText.text));
        // The old scene's UI manager is destroyed by the reload; Script fetches the new one.
        Assert.False(ui);

        AudioSource music = GameObject.Find("MusicManager").GetComponent<AudioSource>();
        Script<MainGameUIManager>().mainMenuClicked();
        // The third pause and the main-menu press bring the count to 4, and the music starts
        // playing before the scene changes.
        Assert.Equal((true, 4), (music.isPlaying, Count("Ad: interstitial")));
        Engine.Frame();
        Assert.Equal(1, Engine.SceneIndex);
        Assert.Null(GameObject.Find("ScriptManager"));
    }

    [Fact]
    public void SpawnPopupsShowAndSetThePlayersFlags()
    {
        // Load runs once per popup, so each pass starts from a freshly loaded scene.
        foreach (bool video in new[] { false, true })
        {
            Load();
            PopUpManager popups = GameObject.Find("PopupCanvas").GetComponent<PopUpManager>();
            if (video)
            {
                Script<MainGameUIManager>().EnableVideoPopup();
            }
            else
            {
                Script<MainGameUIManager>().EnableSpawnPopup();
            }
            RigidbodyCharacterController player = Doug.GetComponent<RigidbodyCharacterController>();
            Assert.Equal((!video, video, true, true), (popups.spawnPopup.activeSelf, popups.videoSpawnPopup.activeSelf, player.checkedForSpawn, player.optionSelected));
        }
    }

    [Fact]
    public void EnableRagdollDropsTheCivilianAndRemovesTheBodyLater()
    {
        Load();
        // An extra frame runs before the civilian's bodies are read.
        Engine.Frame();
        GameObject civilian = Script<SpawnPointLogic>().people.GetChild(0).gameObject;
        Assert.All(civilian.GetComponentsInChildren<Rigidbody>(), body => Assert.True(body.isKinematic));
        civilian.GetComponent<RagdollHandler>().EnableRagdoll();
        Engine.Frame();

        // Animation, civilian logic and path mover are all turned off, the box collider is
        // removed, and the limbs become physical non-trigger bodies.
        Assert.Equal(new[] { false, false, false }, new Behaviour[] { civilian.GetComponent<Animation>(), civilian.GetComponent<CivilianLogic>(), civilian.GetComponent<splineMove>() }.Select(b => b.enabled));
        Assert.Null(civilian.GetComponent<BoxCollider>());
        Assert.All(civilian.GetComponentsInChildren<Rigidbody>(), body => Assert.False(body.isKinematic));
        Assert.All(civilian.GetComponentsInChildren<Collider>(), limb => Assert.False(limb.isTrigger));
        // The body is destroyed by 5.1 seconds.
        Engine.Run(5.1f);
        Assert.False(civilian);
    }

    [Fact]
    public void LoseGameLoadsSceneThreeAfterThreeSecondsButNotWhilePaused()
    {
        Load();
        Script<MainGameUIManager>().pauseClicked();
        // Started while paused: five seconds at time scale 0 load nothing.
        Script<MainGameLogic>().StartCoroutine(Script<MainGameLogic>().LoseGame());
        Engine.Run(5);
        Assert.Equal(2, Engine.SceneIndex);
        Script<MainGameUIManager>().resumeClicked();
        // The three seconds count only from the resume: 2.9 stays on scene 2, 3.1 reaches scene 3.
        Engine.Run(2.9f);
        Assert.Equal(2, Engine.SceneIndex);
        Engine.Run(0.2f);
        Assert.Equal(3, Engine.SceneIndex);
    }

    [Fact]
    public void PlayerManagerHandsTheAssignedCockpitCamerasToTheFlightView()
    {
        Load();
        Camera[] cockpit = GameObject.Find("Plane").GetComponent<Indicator>().CockpitCamera;
        // Only the first two cockpit cameras are handed over, as their game objects.
        Assert.Equal(cockpit.Take(2).Select(c => c.gameObject), GameObject.Find("FlightView").GetComponent<FlightView>().Cameras);
    }

    [Fact]
    public void CarTablesAndUnknownNames()
    {
        Load();
        MainGameUIManager ui = Script<MainGameUIManager>();
        SpawnPointLogic spawner = Script<SpawnPointLogic>();
        // Names "SplineCar1(Clone)" to "SplineCar5(Clone)" map in order onto ui.car; a name
        // without "(Clone)" gives null.
        Assert.Equal(ui.car, Enumerable.Range(1, 5).Select(n => ui.GetCarToInstantiate("SplineCar" + n + "(Clone)")));
        Assert.Null(ui.GetCarToInstantiate("SplineCar1"));
        Assert.Equal((spawner.carPath1, spawner.carPath2, spawner.carPath1), (spawner.GetCarPath("SpawnPoint_4"), spawner.GetCarPath("SpawnPoint_15"), spawner.GetCarPath("SpawnPoint_16")));
        // SpawnPoint_11 starts cars at node 110 and SpawnPoint_16 at node 0; the lowercase
        // "spawnpoint_1" gives civilian start 0.
        Assert.Equal((110, 0, 0), (spawner.GetCarStartingPoint("SpawnPoint_11"), spawner.GetCarStartingPoint("SpawnPoint_16"), spawner.GetCivilianStartPoint("spawnpoint_1")));
    }

    [Fact]
    public void GenerateStackOfCashTwiceMakesOneStack()
    {
        Load();
        SpawnPointLogic spawner = Script<SpawnPointLogic>();
        spawner.StartCoroutine(spawner.GenerateStackOfCash(GameObject.Find("Bill1").transform));
        Engine.Run(5);
        spawner.StartCoroutine(spawner.GenerateStackOfCash(GameObject.Find("Bill2").transform));
        // After 21 seconds both calls have had their time, yet only one clone exists, placed at
        // Bill1, the first call's transform, and appended last.
        Engine.Run(16);
        Transform[] cash = spawner.castStackParent.transform.Cast<Transform>().ToArray();
        Assert.Equal(new[] { "StackOfCash", "Bill1", "Bill2", "StackOfCash(Clone)" }, cash.Select(t => t.name));
        Assert.Equal(cash[1].position, cash[3].position);
    }
}
