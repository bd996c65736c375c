// The host's part: builds the main-game scene (build index 2) in code, as Unity would load it from
// the scene file, with every object that the scripts find by name or are given in the Inspector.
using Opsive.ThirdPersonController;
using SWS;
using UnityEngine;
using UnityEngine.UI;

public static class MainScene
{
    public const int Index = 2;

    /// <summary>
    /// The parent is set before the position, so x, y and z are an offset from the parent; with no
    /// parent the object stays a scene root.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0, bool active = true)
    {
        GameObject made = new GameObject(name);
        made.transform.parent = parent?.transform;
        made.transform.localPosition = new Vector3(x, y, z);
        made.SetActive(active);
        return made;
    }

    // Nodes ten apart along x.
    static PathManager Path(string name, int nodes, float z)
    {
        // Node i lies at (10 times i, 0, z), and splineMove follows the nodes in child order,
        // wrapping from the last back to node 0.
        PathManager path = Make(name).AddComponent<PathManager>();
        for (int i = 0; i < nodes; i++)
        {
            Make("Node" + i, path.gameObject, 10 * i, 0, z);
        }
        return path;
    }

    public static void Build()
    {
        GameObject scriptManager = Make("ScriptManager");
        // Each AddComponent runs the script's Awake at once, before any field below is set; Start
        // waits for the first frame, after Build returns.
        MainGameLogic logic = scriptManager.AddComponent<MainGameLogic>();
        MainGameUIManager ui = scriptManager.AddComponent<MainGameUIManager>();
        SpawnPointLogic spawner = scriptManager.AddComponent<SpawnPointLogic>();

        ui.thirdPersonCanvas = Make("ThirdPersonCanvas");
        // Objects made inactive here are not found by GameObject.Find until something activates
        // them.
        logic.carEnterButton = Make("CarEnterButton", ui.thirdPersonCanvas, active: false);
        ui.pauseButton = Make("PauseButton", ui.thirdPersonCanvas);
        ui.cashText = Make("CashText", ui.thirdPersonCanvas).AddComponent<Text>();
        ui.crosshair = Make("Crosshair", ui.thirdPersonCanvas);
        ui.crosshair.AddComponent<Image>().enabled = false;
        Make("CrosshairLeft", ui.crosshair).AddComponent<Image>().enabled = false;
        Make("CrosshairRight", ui.crosshair).AddComponent<Image>().enabled = false;
        ui.RCCCanvas = Make("RCCCanvas", active: false);
        logic.carExitButton = Make("CarExitButton", ui.RCCCanvas, active: false);
        ui.pauseCanvas = Make("PauseCanvas", active: false);
        ui.videoAdButton = Make("VideoAdButton", ui.pauseCanvas, active: false);
        ui.playerCamera = Make("PlayerCamera");
        ui.playerCamera.AddComponent<Camera>();
        ui.RCCCamera = Make("RCCCamera", active: false);
        ui.RCCCamera.AddComponent<Camera>();
        ui.RCCCamera.AddComponent<RCC_Camera>();
        ui.dummyLocation = Make("DummyLocation", y: -10).transform;

        GameObject music = Make("MusicManager");
        music.AddComponent<AudioSource>().Play();
        music.AddComponent<MusicManager>();
        PopUpManager popups = Make("PopupCanvas").AddComponent<PopUpManager>();
        popups.spawnPopup = Make("SpawnPopup", popups.gameObject, active: false);
        popups.videoSpawnPopup = Make("VideoSpawnPopup", popups.gameObject, active: false);
        Make("AdsInAppManager").AddComponent<AdsInappManager>();

        ui.player = spawner.mainPlayer = Make("Doug", x: 52);
        ui.player.AddComponent<RigidbodyCharacterController>();
        ui.player.AddComponent<CapsuleCollider>();

        // Spawn points stand on the nodes that their names give them.
        spawner.path = Path("PedestrianPath", 11, 0);
        // CarPath1 has nodes at x 0 to 60 along z 20, and CarPath2 at x 0 to 30 along z 40.
        spawner.carPath1 = Path("CarPath1", 7, 20);
        spawner.carPath2 = Path("CarPath2", 4, 40);
        spawner.people = Make("People").transform;
        spawner.carParent = Make("Cars");
        spawner.castStackParent = Make("Cash");
        spawner.spawnPointObject = Make("SpawnPoints");
        foreach (int number in new[] { 12, 27, 28, 29 })
        {
            // The local x is ten times the node index that GetCivilianStartPoint returns for the
            // name, matching the node spacing; the parent stands at the origin, so local and world
            // coincide, and z 0 is PedestrianPath's line.
            Make("SpawnPoint_" + number, spawner.spawnPointObject, 10 * spawner.GetCivilianStartPoint("SpawnPoint_" + number));
        }
        spawner.spawnPoints = new GameObject[4];
        // Children 0 and 2 are SpawnPoint_12 and SpawnPoint_28, by the order they were made above.
        spawner.startingSpawnPoints = new[] { spawner.spawnPointObject.transform.GetChild(0).gameObject, spawner.spawnPointObject.transform.GetChild(2).gameObject };
        spawner.carSpawnPointObject = Make("CarSpawnPoints");
        // (60, 0, 20) is node 6, the last, of CarPath1, and (10, 0, 40) is node 1 of CarPath2.
        spawner.carSpawnPoints = new[] { Make("SpawnPoint_2", spawner.carSpawnPointObject, 60, 0, 20), Make("SpawnPoint_8", spawner.carSpawnPointObject, 10, 0, 40) };

        spawner.civilian = new GameObject[2];
        for (int i = 0; i < 2; i++)
        {
            // Prefab takes the object out of the scene before its parts are added, so their Awake
            // does not run now; Instantiate later runs it on each copy, and children made under it
            // stay out of the scene too.
            GameObject civilian = spawner.civilian[i] = Engine.Prefab(Make("Civilian" + (i + 1)));
            civilian.AddComponent<splineMove>().speed = 1.5f;
            civilian.AddComponent<RagdollHandler>();
            civilian.AddComponent<CivilianLogic>();
            civilian.AddComponent<Animation>();
            civilian.AddComponent<BoxCollider>();
            GameObject arm = Make("Arm", civilian, 0, 1);
            arm.AddComponent<Rigidbody>();
            arm.AddComponent<CapsuleCollider>();
            GameObject leg = Make("Leg", civilian);
            leg.AddComponent<Rigidbody>();
            leg.AddComponent<BoxCollider>();
        }
        spawner.swat = Engine.Prefab(Make("Swat"));
        spawner.swat.AddComponent<CapsuleCollider>();

        spawner.car = new GameObject[5];
        ui.car = new GameObject[5];
        for (int i = 0; i < 5; i++)
        {
            spawner.car[i] = Engine.Prefab(Make("SplineCar" + (i + 1)));
            // With onStart, each copy calls StartMove in its first Start, which reads
            // pathContainer, so that field has to be set on the copy before its first frame.
            spawner.car[i].AddComponent<splineMove>().onStart = true;
            GameObject vehicle = Make("VehicleLogicGameObject", spawner.car[i], z: 2);
            // A trigger makes Engine.Contact send OnTriggerEnter and OnTriggerExit to both objects
            // instead of OnCollisionEnter.
            vehicle.AddComponent<BoxCollider>().isTrigger = true;
            vehicle.AddComponent<VehicleLogic>().wheels = new[] { Make("WheelFront", spawner.car[i], z: 1), Make("WheelBack", spawner.car[i], z: -1) };
            ui.car[i] = Engine.Prefab(Make("Car" + (i + 1)));
            ui.car[i].AddComponent<RCC_CarControllerV3>();
            Make("ExitPosition", ui.car[i], -3);
        }

        spawner.stackOfCash = Engine.Prefab(Make("StackOfCash"));
        spawner.stackOfCash.AddComponent<MoneyLogic>().isStackOfCash = true;
        spawner.stackOfCash.AddComponent<BoxCollider>();
        Make("Bills", spawner.stackOfCash).AddComponent<MeshRenderer>();
        Make("Band", spawner.stackOfCash).AddComponent<MeshRenderer>();
        // The copy is made at (30, 0, -5), between the two bills; it keeps isStackOfCash because
        // public fields are copied, and it loses the (Clone) suffix so that it is found by the
        // prefab's name.
        GameObject street = Object.Instantiate(spawner.stackOfCash, new Vector3(30, 0, -5), Quaternion.Euler(0, 0, 0));
        street.name = "StackOfCash";
        street.transform.parent = spawner.castStackParent.transform;
        foreach (int x in new[] { 20, 40 })
        {
            // Bill1 stands at x 20 and Bill2 at x 40.
            GameObject bill = Make("Bill" + x / 20, spawner.castStackParent, x, 0, -5);
            bill.AddComponent<MoneyLogic>();
            bill.AddComponent<BoxCollider>();
        }

        PlayerManager plane = Make("Plane", y: 50).AddComponent<PlayerManager>();
        // Indicator is not added here; it is expected among the components that AddComponent adds
        // first for PlayerManager's RequireComponent attributes. The third cockpit camera slot is
        // left null.
        plane.GetComponent<Indicator>().CockpitCamera = new[] { Make("CockpitCamera1", plane.gameObject).AddComponent<Camera>(), Make("CockpitCamera2", plane.gameObject).AddComponent<Camera>(), null };
        Make("FlightView").AddComponent<FlightView>();
    }
}
