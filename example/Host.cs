// Unity's part: builds the scene in code, starts the Graph and turns typed commands into its input.
using System;
using System.Linq;
using TMPro;
using UnityEngine;

/// <summary>
/// 10: Usage text, printed for an empty or unknown command and for arguments that are missing or
/// fail to parse.
/// </summary>
public static class Host
{
    const string Commands = "Commands: click ID | drag DX DY | scroll V | swipe DX DY | pinch FROM TO | legal | score | reset | reload | file NAME | edge W | show";

    public static void Main()
    {
        // The scene is built first so the prefabs and label exist when Start runs; the stub has no
        // player loop, so Start is sent here by hand, once, before any command.
        Graph graph = BuildScene();
        graph.gameObject.SendMessage("Start");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Piped input does not appear on the console, so each command is echoed ahead of the
            // output it causes.
            if (Console.IsInputRedirected)
                Console.WriteLine("> " + line);
            // Run measures the command word from the very start of the line, so leading blanks
            // have to be trimmed off here.
            Run(graph, line.Trim());
        }
    }

    public static Graph BuildScene()
    {
        // A scene built again (as the tests do) starts empty.
        foreach (GameObject old in UnityEngine.Object.FindObjectsOfType<GameObject>())
            UnityEngine.Object.DestroyImmediate(old);

        GameObject cameraObject = new GameObject("Main Camera");
        cameraObject.tag = "MainCamera";
        cameraObject.AddComponent<Camera>();

        // The prefab fields and the label are set here, before the caller sends Start; the tests
        // run their set-up step in between.
        Graph graph = new GameObject("Graph").AddComponent<Graph>();
        graph.blackNode = Prefab("Black");
        graph.whiteNode = Prefab("White");
        graph.emptyNode = Prefab("Empty");
        graph.textMeshPro = new GameObject("Label").AddComponent<TextMeshProUGUI>();
        graph.textMeshPro.text = "Black's Turn";
        return graph;
    }

    /// <summary>
    /// A bare object whose tag names the node type; Show prints each node's tag, and the tests
    /// compare it with these names.
    /// </summary>
    static GameObject Prefab(string tag)
    {
        GameObject prefab = new GameObject(tag + "Node");
        prefab.tag = tag;
        return prefab;
    }

    // One Update with the given touches; the one-frame mouse states end with the frame.
    static void Frame(Graph graph, params Touch[] touches)
    {
        // A call with no touches gets an empty params array, so nothing carries over from the
        // previous frame.
        Input.touches = touches;
        graph.gameObject.SendMessage("Update");
        Input.leftButtonPressed = false;
        Input.leftButtonReleased = false;
        Input.scrollWheel = 0f;
    }

    static Vector2 Point(float x, float y)
    {
        // Offsets from the screen centre: with the 1920x1080 screen, Point(200, 0) is (1160, 540).
        return new Vector2(Screen.width / 2f + x, Screen.height / 2f + y);
    }

    static Touch Finger(TouchPhase phase, float x, float y)
    {
        return new Touch { phase = phase, position = Point(x, y) };
    }

    public static void Run(Graph graph, string line)
    {
        // A blank line gives no words, so FirstOrDefault is null and the switch falls to the
        // default case.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // All text after the command word, with inner spaces kept: "file my board.txt" gives "my
        // board.txt".
        string argument = words.Length > 1 ? line.Substring(words[0].Length).Trim() : "";
        try
        {
            switch (words.FirstOrDefault())
            {
                case "click":
                    // "click 07" finds Node_7; a missing or non-numeric id throws FormatException,
                    // and the usage text is printed.
                    GameObject node = GameObject.Find("Node_" + int.Parse(argument));
                    if (node == null)
                        Console.WriteLine($"There is no node {argument}.");
                    else
                        node.SendMessage("OnMouseDown");
                    break;
                case "drag":
                    Input.mousePosition = Point(0f, 0f);
                    // Both flags are raised for the press frame; Frame then clears the pressed
                    // flag, so the move frame sees the button only held.
                    Input.leftButtonHeld = Input.leftButtonPressed = true;
                    Frame(graph);
                    Input.mousePosition = Point(float.Parse(words[1]), float.Parse(words[2]));
                    Frame(graph);
                    Input.leftButtonHeld = false;
                    Input.leftButtonReleased = true;
                    Frame(graph);
                    break;
                case "scroll":
                    Input.scrollWheel = float.Parse(argument);
                    Frame(graph);
                    break;
                case "swipe":
                    // Both numbers are parsed before any frame runs, so a swipe with bad numbers
                    // sends no touch at all.
                    float dx = float.Parse(words[1]), dy = float.Parse(words[2]);
                    Frame(graph, Finger(TouchPhase.Began, 0f, 0f));
                    Frame(graph, Finger(TouchPhase.Moved, dx, dy));
                    Frame(graph, Finger(TouchPhase.Ended, dx, dy));
                    break;
                case "pinch":
                    // FROM and TO are gaps between two fingers placed evenly about the centre:
                    // "pinch 480 288" puts them at x -240 and 240, then at -144 and 144.
                    float from = float.Parse(words[1]) / 2f, to = float.Parse(words[2]) / 2f;
                    Frame(graph, Finger(TouchPhase.Began, -from, 0f), Finger(TouchPhase.Began, from, 0f));
                    Frame(graph, Finger(TouchPhase.Moved, -to, 0f), Finger(TouchPhase.Moved, to, 0f));
                    Frame(graph, Finger(TouchPhase.Ended, -to, 0f), Finger(TouchPhase.Ended, to, 0f));
                    break;
                case "legal":
                    Console.WriteLine($"Legal moves for {(graph.isBlackTurn ? "Black" : "White")}: {string.Join(" ", graph.GetLegalMoves())}");
                    break;
                case "score":
                    graph.DisplayScore();
                    Console.WriteLine(graph.textMeshPro.text);
                    break;
                case "reset":
                    graph.ResetBoard();
                    break;
                case "reload":
                    graph.ReloadGraph();
                    break;
                case "file":
                    graph.graphFileName = argument;
                    break;
                case "edge":
                    graph.edgeWidth = float.Parse(argument);
                    // Unity's editor calls OnValidate after an inspector change; with no editor
                    // the message is sent here, and the edge test then checks the width on every
                    // line renderer.
                    graph.gameObject.SendMessage("OnValidate");
                    break;
                case "show":
                    Show(graph);
                    break;
                default:
                    Console.WriteLine(Commands);
                    break;
            }
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
        {
            // Only these two exceptions are caught; any other, such as OverflowException from an
            // id too large for int, leaves Run before the settling frames below.
            Console.WriteLine(Commands);
        }
        // Enough frames for the camera to settle.
        for (int i = 0; i < 60; i++)
            Frame(graph);
    }

    // The live node objects in id order.
    public static GameObject[] NodeObjects()
    {
        // Sorting parses the text after the five-letter "Node_" prefix, so Node_10 comes after
        // Node_9 rather than Node_1; a name like Node_x would make int.Parse throw.
        return UnityEngine.Object.FindObjectsOfType<GameObject>()
            .Where(gameObject => gameObject.name.StartsWith("Node_"))
            .OrderBy(gameObject => int.Parse(gameObject.name.Substring(5)))
            .ToArray();
    }

    static void Show(Graph graph)
    {
        Console.WriteLine("Label: " + graph.textMeshPro.text.Replace("\n", " | "));
        foreach (GameObject node in NodeObjects())
            Console.WriteLine($"{node.name} {node.tag} {node.transform.position}");
        LineRenderer[] edges = UnityEngine.Object.FindObjectsOfType<LineRenderer>();
        Console.WriteLine($"Edges: {edges.Length}" + (edges.Length > 0 ? $" (width {edges[0].startWidth})" : ""));
        Console.WriteLine("Camera: " + Camera.main.transform.position);
    }
}
