/*
 * Tests that drive the Graph through Host: each one writes a board file to a temp path, builds a
 * fresh scene, sends Start, then issues Host.Run commands. The tests then check node tags, the
 * label, prisoner counts, line renderers and the camera. BuildScene first destroys every live
 * object, so each test begins with an empty scene. A board line holds id,x,y,z,type followed by
 * neighbour ids; type -1 gives Black, 1 gives White, and 0 or the unknown 5 give Empty.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The stand-in's scene and input are shared, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GraphTests
{
    // A row of seven empty points one apart, 0-1-2-3-4-5-6.
    static readonly string Row = string.Concat(Enumerable.Range(0, 7).Select(i =>
        $"{i},{i},0,0,0" + (i > 0 ? $",{i - 1}" : "") + (i < 6 ? $",{i + 1}" : "") + "\n"));

    /// <summary>
    /// Each call gets its own temp file and a fresh scene; setUp runs between BuildScene and Start,
    /// so it can change the prefabs first.
    /// </summary>
    static Graph Start(string board, Action<Graph> setUp = null)
    {
        string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
        File.WriteAllText(path, board);
        Graph graph = Host.BuildScene();
        graph.graphFileName = path;
        setUp?.Invoke(graph);
        graph.gameObject.SendMessage("Start");
        return graph;
    }

    static void Click(Graph graph, params int[] ids)
    {
        foreach (int id in ids)
            Host.Run(graph, "click " + id);
    }

    static string Tag(int id)
    {
        return GameObject.Find("Node_" + id).tag;
    }

    static float CameraDistance(Vector3 centre)
    {
        return (Camera.main.transform.position - centre).magnitude;
    }

    [Fact]
    public void LoadsNodesAndSkipsCommentsShortAndBadLinesKeepingTheLastRepeat()
    {
        // A comma-decimal system culture still reads the file's dot decimals.
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            // The # line and the blank line are skipped, 2,2,0 is too short, and 3 has x for a
            // coordinate; the second line for node 1 replaces the first, putting it at (1, 2, 3.5)
            // as type 0.
            Start("# id,x,y,z,type\n\n0,0,0,0,-1,1\n1,1.5,0,0,1,0\n2,2,0\n3,x,0,0,0\n1,1,2,3.5,0,0\n");
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }

        Assert.Equal(new[] { "Node_0", "Node_1" }, Host.NodeObjects().Select(node => node.name).OrderBy(name => name));
        Assert.Equal("Black", Tag(0));
        Assert.Equal("Empty", Tag(1));
        Assert.Equal(new Vector3(1, 2, 3.5f), GameObject.Find("Node_1").transform.position);
    }

    [Fact]
    public void MissingFileGivesTheSampleCube()
    {
        Graph graph = Start("");
        graph.graphFileName = "missing.txt";
        graph.ReloadGraph();

        string[] types = { "Black", "White", "Empty", "White", "Empty", "Black", "White", "Empty" };
        Assert.Equal(types, Enumerable.Range(0, 8).Select(Tag));
        Assert.Equal(12, UnityEngine.Object.FindObjectsOfType<LineRenderer>().Length);
    }

    [Fact]
    public void DrawsNodesWithCollidersAndHandlersAndEachLinkOnce()
    {
        // Link 9 names no node, and the 0-1 link is listed on both lines but is drawn once; only
        // the black prefab gets a collider.
        Graph graph = Start("0,0,0,0,5,1,9\n1,2,0,0,-1,0\n", unstarted => unstarted.blackNode.AddComponent<SphereCollider>());

        GameObject unknown = GameObject.Find("Node_0");
        Assert.Equal("Empty", unknown.tag);
        Assert.Same(graph.transform, unknown.transform.parent);
        // The empty prefab had no collider, so this 0.6 one was added while drawing; node 1 keeps
        // the black prefab's 0.5.
        Assert.Equal(0.6f, unknown.GetComponent<SphereCollider>().radius);
        Assert.NotNull(unknown.GetComponent<NodeClickHandler>());
        Assert.Equal(0.5f, GameObject.Find("Node_1").GetComponent<SphereCollider>().radius);
        LineRenderer edge = Assert.Single(UnityEngine.Object.FindObjectsOfType<LineRenderer>());
        Assert.Equal("Sprites/Default", edge.material.shader.name);
        // Nodes at x 0 and 2 have their midpoint at (1, 0, 0); the camera must end 2 away from it,
        // to three decimals.
        Assert.Equal(2f, CameraDistance(new Vector3(1, 0, 0)), 3);
    }

    [Fact]
    public void MouseAndTouchOrbitAndZoomTheCamera()
    {
        Graph graph = Start(Row);
        Vector3 centre = new Vector3(3, 0, 0);
        float distance = CameraDistance(centre);
        Vector3 before = Camera.main.transform.position;

        Host.Run(graph, "drag 200 0");
        Assert.NotEqual(before, Camera.main.transform.position);
        Assert.Equal(distance, CameraDistance(centre), 3);
        Vector3 lookingAt = (centre - Camera.main.transform.position) * (1f / distance);
        Assert.Equal(lookingAt, Camera.main.transform.forward);

        before = Camera.main.transform.position;
        Host.Run(graph, "swipe 0 -100");
        Assert.NotEqual(before, Camera.main.transform.position);

        Host.Run(graph, "scroll 0.5");
        // A wheel value of 0.5 is expected to bring the camera 1 closer, while 100 stops at
        // minZoomDistance.
        Assert.Equal(distance - 1f, CameraDistance(centre), 3);
        Host.Run(graph, "scroll 100");
        Assert.Equal(graph.minZoomDistance, CameraDistance(centre), 3);

        Host.Run(graph, "pinch 480 288");
        Assert.Equal(graph.minZoomDistance + 2f, CameraDistance(centre), 3);

        // A second finger landing while the first still moves starts a pinch without zooming.
        Input.touches = new[] { new Touch { phase = TouchPhase.Began, position = new Vector2(1000, 500) } };
        graph.gameObject.SendMessage("Update");
        Input.touches = new[]
        {
            new Touch { phase = TouchPhase.Moved, position = new Vector2(1000, 500) },
            new Touch { phase = TouchPhase.Began, position = new Vector2(1200, 500) }
        };
        graph.gameObject.SendMessage("Update");
        // "scroll 0" adds no zoom and only runs the settling frames, with no touches, so the
        // distance must stay where the pinch left it.
        Host.Run(graph, "scroll 0");
        Assert.Equal(graph.minZoomDistance + 2f, CameraDistance(centre), 3);
    }

    [Fact]
    public void ClicksPlaceStonesAlternateTurnsAndCapture()
    {
        Graph graph = Start(Row);

        // Black 1, White 2, then Black 3 leaves White 2 with no liberty, so it is taken;
        // whitePrisoners counts the lost white stone.
        Click(graph, 1);
        Assert.Equal("Black", Tag(1));
        Assert.Equal("White's Turn", graph.textMeshPro.text);

        Click(graph, 2);
        Assert.Equal("White", Tag(2));
        Assert.Equal("Black's Turn", graph.textMeshPro.text);

        Click(graph, 3);
        Assert.Equal("Black", Tag(3));
        Assert.Equal("Empty", Tag(2));
        Assert.Equal(1, graph.whitePrisoners);
        Assert.NotNull(GameObject.Find("Node_1").GetComponent<NodeClickHandler>());
    }

    [Fact]
    public void GroupIsCapturedOnlyWhenItsLastLibertyGoes()
    {
        Graph graph = Start(Row);

        // Black 2, White 1, Black 3: the black pair keeps liberty 4, so White 4 takes both and
        // blackPrisoners becomes 2.
        Click(graph, 2, 1, 3);
        Assert.Equal("Black", Tag(2));
        Assert.Equal("Black", Tag(3));

        Click(graph, 4);
        Assert.Equal("Empty", Tag(2));
        Assert.Equal("Empty", Tag(3));
        Assert.Equal(2, graph.blackPrisoners);
        Assert.Equal(0, graph.whitePrisoners);
    }

    [Fact]
    public void SuicideAndOccupiedClicksAreRefusedUnlessTheMoveCaptures()
    {
        Graph graph = Start(Row);

        // Black 3 and White 1 are played; Black 0 would then have no liberty and would capture
        // nothing, because White 1 still has 2 free, so it is refused.
        Click(graph, 3, 1, 0);
        Assert.Equal("Empty", Tag(0));
        Assert.True(graph.isBlackTurn);
        Assert.Equal("Black's Turn", graph.textMeshPro.text);

        Click(graph, 2, 2);
        Assert.Equal("Black", Tag(2));
        Assert.False(graph.isBlackTurn);
        Assert.Equal("White's Turn", graph.textMeshPro.text);

        // After White 6, Black 0 takes White 1's last liberty, and that capture makes the move
        // legal.
        Click(graph, 6, 0);
        Assert.Equal("Black", Tag(0));
        Assert.Equal("Empty", Tag(1));

        // A link listed on node 0 alone still gives node 1 its liberty.
        graph = Start("0,0,0,0,0,1\n1,1,0,0,0\n");
        Click(graph, 1);
        Assert.Equal("Black", Tag(1));
    }

    [Fact]
    public void LegalMovesLeaveOutOccupiedAndSuicidePoints()
    {
        Graph graph = Start(Row);
        Click(graph, 1);

        // For White, 0 would have no liberty and would capture nothing; with 1 for White and -1
        // for Black as in the file, only Black may play there.
        Assert.Equal(new[] { 2, 3, 4, 5, 6 }, graph.GetLegalMoves());
        Assert.False(graph.IsLegalMove(0, 1));
        Assert.True(graph.IsLegalMove(0, -1));
        Assert.False(graph.IsLegalMove(1, 1));
    }

    [Fact]
    public void ResetBoardEmptiesEveryNodeAndGivesBlackTheMove()
    {
        Graph graph = Start(Row);
        Click(graph, 1, 2, 3);

        Host.Run(graph, "reset");

        Assert.All(Enumerable.Range(0, 7), id => Assert.Equal("Empty", Tag(id)));
        Assert.True(graph.isBlackTurn);
        Assert.Equal(0, graph.CalculateScore().blackScore);
    }

    [Fact]
    public void ReloadGraphReadsTheFileAgainAndRedraws()
    {
        Graph graph = Start(Row);
        File.WriteAllText(graph.graphFileName, "0,0,0,0,1,1\n1,1,0,0,0,0\n");

        Host.Run(graph, "reload");

        Assert.Equal("White", Tag(0));
        Assert.Single(UnityEngine.Object.FindObjectsOfType<LineRenderer>());
        Assert.Equal(2, Host.NodeObjects().Length);
    }

    [Fact]
    public void ScoreCountsTerritoryNeutralPointsAndPrisoners()
    {
        Graph graph = Start(Row);
        // Black 1, White 2, Black 3 (which takes 2) and White 5 leave 0 and 2 touching Black only,
        // 4 between both colours and 6 touching White only: Black has 2 points plus 1 prisoner,
        // making 3.
        Click(graph, 1, 2, 3, 5);

        Host.Run(graph, "score");

        Assert.Equal("SCORE\nBlack: 3\nWhite: 1\nNeutral: 1", graph.textMeshPro.text);
        // With no label, DisplayScore must return without throwing.
        graph.textMeshPro = null;
        graph.DisplayScore();
    }

    [Fact]
    public void InspectorEditRedrawsTheBoard()
    {
        Graph graph = Start(Row);

        Host.Run(graph, "edge 0.2");

        Assert.All(UnityEngine.Object.FindObjectsOfType<LineRenderer>(), edge => Assert.Equal(0.2f, edge.startWidth));
        Assert.Equal(7, Host.NodeObjects().Length);
    }
}
