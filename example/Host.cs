// The host's part, which Unity plays in the game: it loads the main-game scene and feeds the engine
// stand-in the player's input, one command a line from standard input (see the README).
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
    // Scenes 1 (main menu) and 3 (game over) hold none of these scripts.
    public static void Register()
    {
        for (int index = 1; index <= 3; index++)
        {
            // A copy per pass is needed: the lambdas capture variables, and the loop's index is
            // one shared variable, so without it every scene would print 4 and none would build.
            int loaded = index;
            Engine.Scenes[index] = () =>
            {
                Console.WriteLine("Scene " + loaded + " loaded");
                if (loaded == MainScene.Index)
                {
                    MainScene.Build();
                }
            };
        }
    }

    public static void Main()
    {
        Register();
        Engine.LoadScene(MainScene.Index);
        // One frame runs every script's Start and a first Update before the first command is read.
        Engine.Frame();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            try
            {
                Console.Write(Command(words));
            }
            catch (Exception e)
            {
                // Invoke wraps a script's exception in a TargetInvocationException, so the inner
                // one carries the useful message; a missing word or an unparsable number also
                // lands here, and the loop goes on to the next line.
                Console.WriteLine((e.InnerException ?? e).Message);
            }
        }
    }

    static string Command(string[] words)
    {
        // A blank line has no words, so FirstOrDefault gives null and nothing is printed.
        switch (words.FirstOrDefault())
        {
            case null:
                return "";
            case "wait":
                // Run rounds to whole frames: wait 1 runs 60 frames, while wait 0.005 gives 0.3
                // frames, which rounds to none.
                Engine.Run(Number(words[1]));
                return "";
            case "call":
                // An optional fourth word names the object whose transform is passed to a method
                // that takes a parameter.
                return Call(Find(words[1]), words[2], words.Length > 3 ? Find(words[3]).transform : null);
            case "touch":
            case "leave":
                Engine.Contact(Find(words[1]), Find(words[2]), words[0] == "touch");
                return "";
            case "move":
                Find(words[1]).transform.position = new Vector3(Number(words[2]), Number(words[3]), Number(words[4]));
                return "";
            case "speed":
                // A destroyed car also compares equal to null under Object's operator, so it too
                // gets the message below.
                GameObject car = Find("ScriptManager").GetComponent<MainGameUIManager>().newCar;
                if (car == null)
                {
                    return "No car is being driven\n";
                }
                car.GetComponent<RCC_CarControllerV3>().speed = Number(words[1]);
                return "";
            case "show":
                StringBuilder scene = new StringBuilder("Scene " + Engine.SceneIndex + "\n");
                foreach (GameObject root in Engine.Roots)
                {
                    Show(root, "", scene);
                }
                return scene.ToString();
            default:
                return "Unknown command " + words[0] + "\n";
        }
    }

    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    /// <summary>
    /// GameObject.Find sees only active objects in the scene, so an inactive object or a prefab is
    /// reported as missing.
    /// </summary>
    static GameObject Find(string name) => GameObject.Find(name) ?? throw new ArgumentException("No object named " + name);

    // As a UI button or another script calls it; a coroutine is started on its component.
    static string Call(GameObject target, string name, Transform argument)
    {
        // The first script, in component order, whose type has a public method of that name is the
        // one called.
        foreach (MonoBehaviour script in target.components.OfType<MonoBehaviour>())
        {
            MethodInfo method = script.GetType().GetMethod(name);
            if (method != null)
            {
                object result = method.Invoke(script, method.GetParameters().Length == 0 ? null : new object[] { argument });
                // Invoking an iterator method only builds the enumerator; StartCoroutine runs it
                // to its first yield at once, and later frames resume it.
                if (result is IEnumerator routine)
                {
                    script.StartCoroutine(routine);
                }
                return "";
            }
        }
        return "No method " + name + " on " + target.name + "\n";
    }

    static void Show(GameObject shown, string indent, StringBuilder scene)
    {
        scene.Append(indent + shown.name + " " + shown.transform.position + (shown.activeSelf ? "" : " inactive"));
        // Every object has a Transform, so listing it would add nothing.
        foreach (Component part in shown.components.Where(c => !(c is Transform)))
        {
            scene.Append(" " + part.GetType().Name + (part is Behaviour b && !b.enabled ? " (disabled)" : "") + (part is Text t ? " \"" + t.text + "\"" : ""));
        }
        scene.AppendLine();
        // Children are printed below their parent, two spaces deeper per level.
        foreach (Transform child in shown.transform)
        {
            Show(child.gameObject, indent + "  ", scene);
        }
    }
}
