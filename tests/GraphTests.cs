using System;
using System.IO;
using UnityEngine;
using Xunit;

// The stand-in's scene and input are shared, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GraphTests
{
    // A row of five empty points, 0-1-2-3-4.
    const string Row = "0,0,0,0,0,1\n1,1,0,0,0,0,2\n2,2,0,0,0,1,3\n3,3,0,0,0,2,4\n4,4,0,0,0,3\n";

    static Graph Start(string board)
    {
        string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
        File.WriteAllText(path, board);
        Graph graph = Host.BuildScene();
        graph.graphFileName = path;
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

    [Fact]
    public void ClicksPlaceStonesAlternateTurnsAndCapture()
    {
        Graph graph = Start(Row);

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
}
