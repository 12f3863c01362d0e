/*
 * Passes a mouse click on this node's collider to its Graph, with the id given by Initialize.
 */
using UnityEngine;

public class NodeClickHandler : MonoBehaviour
{
    private Graph graph;
    private int nodeId;

    public void Initialize(Graph graph, int nodeId)
    {
        this.graph = graph;
        this.nodeId = nodeId;
    }

    void OnMouseDown()
    {
        // Clicks before Initialize are ignored.
        if (graph != null)
        {
            graph.OnNodeClicked(nodeId);
        }
    }
}
