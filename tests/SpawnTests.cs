using System.Linq;
using SWS;
using UnityEngine;
using Xunit;

// The engine stand-in is one global world.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SpawnTests
{
    static PathManager Path(string name, int nodes)
    {
        PathManager path = new GameObject(name).AddComponent<PathManager>();
        for (int i = 0; i < nodes; i++)
        {
            new GameObject("Node" + i).transform.parent = path.transform;
            path.transform.GetChild(i).position = new Vector3(10 * i, 0, 100 * nodes);
        }
        return path;
    }

    [Fact]
    public void StartSpawnsPedestriansOnTheirNodesAndTrafficOnTheNamedPath()
    {
        Engine.LoadScene(0);
        SpawnPointLogic spawner = new GameObject("ScriptManager").AddComponent<SpawnPointLogic>();
        spawner.path = Path("People path", 12);
        spawner.carPath1 = Path("Car path 1", 3);
        spawner.carPath2 = Path("Car path 2", 3);
        spawner.people = new GameObject("People").transform;
        spawner.carParent = new GameObject("Cars");
        spawner.spawnPointObject = new GameObject("SpawnPoints");
        new GameObject("SpawnPoint_12").transform.parent = spawner.spawnPointObject.transform;
        new GameObject("SpawnPoint_29").transform.parent = spawner.spawnPointObject.transform;
        spawner.spawnPoints = new GameObject[2];
        spawner.startingSpawnPoints = new[] { GameObject.Find("SpawnPoint_29") };
        spawner.carSpawnPoints = new[] { new GameObject("SpawnPoint_8") };
        GameObject civilian = Engine.Prefab(new GameObject("Civilian"));
        civilian.AddComponent<splineMove>();
        GameObject car = Engine.Prefab(new GameObject("SplineCar1"));
        car.AddComponent<splineMove>().onStart = true;
        spawner.civilian = new[] { civilian };
        spawner.car = new[] { car };

        Engine.Frame();
        Engine.Frame();

        Assert.Equal("SpawnPoint_29", spawner.spawnPoints[1].name);
        splineMove walker = spawner.people.GetComponentsInChildren<splineMove>().Single();
        Assert.Equal((spawner.path, 10, true), (walker.pathContainer, walker.startPoint, walker.moveToPath));
        splineMove traffic = spawner.carParent.GetComponentsInChildren<splineMove>().Single();
        Assert.Equal((spawner.carPath2, 1), (traffic.pathContainer, traffic.startPoint));
        Vector3 placed = spawner.carPath2.transform.GetChild(1).position;
        Vector3 node = spawner.path.transform.GetChild(10).position;
        float away = Vector3.Distance(node, walker.transform.position);
        Assert.True(Vector3.Distance(placed, traffic.transform.position) < 0.1f);
        Engine.Run(1);
        Assert.True(Vector3.Distance(placed, traffic.transform.position) > 1);
        Assert.True(Vector3.Distance(node, walker.transform.position) < away - 3);
    }
}
