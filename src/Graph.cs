using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using TMPro;

[System.Serializable]
public class GraphNode
{
    public int id;
    public Vector3 position;
    public List<int> connections = new List<int>();
    public int nodeType; // -1 for black, 0 for empty, 1 for white
    public GameObject nodeObject; // Reference to the instantiated GameObject
}

public class ScoreResult
{
    public int blackScore;
    public int whiteScore;
    public int neutralPoints;
    public int blackTerritory;
    public int whiteTerritory;
    public int blackPrisoners;
    public int whitePrisoners;
    
    public override string ToString()
    {
        return $"Black: {blackScore} (Territory: {blackTerritory}, Prisoners: {blackPrisoners})\n" +
               $"White: {whiteScore} (Territory: {whiteTerritory}, Prisoners: {whitePrisoners})\n" +
               $"Neutral: {neutralPoints}";
    }
}

public class Graph : MonoBehaviour
{
    [Header("Node Prefabs")]
    public GameObject blackNode;
    public GameObject whiteNode;
    public GameObject emptyNode;
    
    [Header("Edge Settings")]
    public Material edgeMaterial;
    public float edgeWidth = 0.05f;
    
    [Header("File Settings")]
    public string graphFileName = "graph_data.txt";
    
    [Header("Gameplay")]
    public bool isBlackTurn = true;
    
    [Header("Go Rules")]
    public int blackPrisoners = 0; // Number of black stones captured by white
    public int whitePrisoners = 0; // Number of white stones captured by black
    
    [Header("Camera Controls")]
    public float rotationSpeed = 100f;
    public float zoomSpeed = 2f;
    public float minZoomDistance = 2f;
    public float maxZoomDistance = 20f;
    public float smoothTime = 0.1f;
    
    [Header("Objects to Assign")]
    public TextMeshProUGUI textMeshPro; // Inspector property for TextMeshPro component
    
    private Dictionary<int, GraphNode> nodes = new Dictionary<int, GraphNode>();
    private List<GameObject> edges = new List<GameObject>();
    private Material defaultEdgeMaterial;
    
    // Camera rotation variables
    private float currentRotationX = 45f;
    private float currentRotationY = 45f;
    private Vector3 graphCenter;
    private float currentDistance;
    private Vector3 lastMousePosition;
    private bool isDragging = false;
    private Vector3 targetCameraPosition;
    private Vector3 cameraVelocity;
    
    void Start()
    {
        LoadGraphFromFile();
        GenerateVisuals();
        InitializeCamera();
    }
    
    void Update()
    {
        HandleCameraInput();
        UpdateCameraPosition();
    }
    
    void LoadGraphFromFile()
    {
        string filePath = Path.Combine(Application.streamingAssetsPath, graphFileName);
        
        if (!File.Exists(filePath))
        {
            Debug.LogError("Graph file not found at: " + filePath);
            CreateSampleGraph();
            return;
        }
        
        try
        {
            string[] lines = File.ReadAllLines(filePath);
            
            foreach (string line in lines)
            {
                // Lines are checked for "#" before trimming, so a comment must start in the first
                // column.
                if (string.IsNullOrWhiteSpace(line) || line.StartsWith("#"))
                    continue; // Skip empty lines and comments
                
                ParseGraphLine(line.Trim());
            }
            
            // A link listed on only one of its nodes is drawn, so the game sees it both ways too.
            foreach (var kvp in nodes)
            {
                foreach (int connectedId in kvp.Value.connections)
                {
                    if (nodes.ContainsKey(connectedId) && !nodes[connectedId].connections.Contains(kvp.Key))
                        nodes[connectedId].connections.Add(kvp.Key);
                }
            }
            
            Debug.Log($"Loaded {nodes.Count} nodes from {graphFileName}");
        }
        catch (System.Exception e)
        {
            Debug.LogError("Error loading graph file: " + e.Message);
            CreateSampleGraph();
        }
    }
    
    void ParseGraphLine(string line)
    {
        string[] parts = line.Split(',');
        
        // Each line needs id,x,y,z,type, with neighbour ids optional after that. A bad number
        // drops just that line through the catch below.
        if (parts.Length < 5)
        {
            Debug.LogWarning("Invalid line format: " + line);
            return;
        }
        
        try
        {
            GraphNode node = new GraphNode();
            node.id = int.Parse(parts[0], CultureInfo.InvariantCulture);
            node.position = new Vector3(
                float.Parse(parts[1], CultureInfo.InvariantCulture),
                float.Parse(parts[2], CultureInfo.InvariantCulture),
                float.Parse(parts[3], CultureInfo.InvariantCulture)
            );
            node.nodeType = int.Parse(parts[4], CultureInfo.InvariantCulture);
            
            // Parse connections
            for (int i = 5; i < parts.Length; i++)
            {
                if (!string.IsNullOrEmpty(parts[i]))
                {
                    node.connections.Add(int.Parse(parts[i], CultureInfo.InvariantCulture));
                }
            }
            
            // A repeated id replaces the earlier line's node completely, including its
            // connections.
            nodes[node.id] = node;
        }
        catch (System.Exception e)
        {
            Debug.LogWarning("Error parsing line '" + line + "': " + e.Message);
        }
    }
    
    void CreateSampleGraph()
    {
        Debug.Log("Creating sample graph for demonstration...");
        
        // Create a simple 3D graph for demonstration
        Vector3[] positions = {
            new Vector3(0, 0, 0), new Vector3(2, 0, 0), new Vector3(2, 2, 0), new Vector3(0, 2, 0),  // Bottom face
            new Vector3(0, 0, 2), new Vector3(2, 0, 2), new Vector3(2, 2, 2), new Vector3(0, 2, 2)   // Top face
        };
        
        int[] types = { -1, 1, 0, 1, 0, -1, 1, 0 }; // Mixed node types
        
        int[][] connections = {
            new int[] { 1, 3, 4 },    // 0: connects to 1, 3, 4
            new int[] { 0, 2, 5 },    // 1: connects to 0, 2, 5
            new int[] { 1, 3, 6 },    // 2: connects to 1, 3, 6
            new int[] { 0, 2, 7 },    // 3: connects to 0, 2, 7
            new int[] { 0, 5, 7 },    // 4: connects to 0, 5, 7
            new int[] { 1, 4, 6 },    // 5: connects to 1, 4, 6
            new int[] { 2, 5, 7 },    // 6: connects to 2, 5, 7
            new int[] { 3, 4, 6 }     // 7: connects to 3, 4, 6
        };
        
        // Each of these arrays is indexed by node id, so all three must stay the same length.
        for (int i = 0; i < positions.Length; i++)
        {
            GraphNode node = new GraphNode();
            node.id = i;
            node.position = positions[i];
            node.nodeType = types[i];
            node.connections = new List<int>(connections[i]);
            nodes[i] = node;
        }
    }
    
    void GenerateVisuals()
    {
        if (nodes.Count == 0)
        {
            Debug.LogWarning("No nodes to visualize!");
            return;
        }

        ClearVisuals();
        
        // Create nodes and store references
        foreach (var kvp in nodes)
        {
            GraphNode node = kvp.Value;
            GameObject prefab = GetNodePrefab(node.nodeType);
            
            if (prefab != null)
            {
                node.nodeObject = Instantiate(prefab, node.position, Quaternion.identity, this.transform);
                node.nodeObject.name = $"Node_{node.id}";
                
                // Add collider if it doesn't exist
                if (node.nodeObject.GetComponent<Collider>() == null)
                {
                    SphereCollider collider = node.nodeObject.AddComponent<SphereCollider>();
                    // Only prefabs that have no collider get one. Without a collider, OnMouseDown
                    // never fires for that node.
                    collider.radius = 0.6f; // Slightly larger than node visual
                }
                
                // Add click handler
                NodeClickHandler clickHandler = node.nodeObject.AddComponent<NodeClickHandler>();
                clickHandler.Initialize(this, node.id);
            }
        }

        // Create edges
        CreateEdges();

        // PositionCamera sets the centre and distance. InitializeCamera then resets the angles and
        // snaps the camera, so the two calls must run in this order.
        PositionCamera();
        InitializeCamera();

        Debug.Log($"Generated visuals for {nodes.Count} nodes and {edges.Count} edges");
    }
    
    GameObject GetNodePrefab(int nodeType)
    {
        switch (nodeType)
        {
            case -1: return blackNode;
            case 1: return whiteNode;
            case 0: return emptyNode;
            default: 
                Debug.LogWarning($"Unknown node type: {nodeType}");
                return emptyNode;
        }
    }
    
    void CreateEdges()
    {
        // An undirected edge may be listed from both ends. Ordering the pair as "low-high" means
        // 3->5 and 5->3 share the key "3-5" and are drawn once.
        HashSet<string> createdEdges = new HashSet<string>();
        
        foreach (var kvp in nodes)
        {
            GraphNode node = kvp.Value;
            
            foreach (int connectedId in node.connections)
            {
                // A connection to an id missing from the file is skipped here. Game logic checks
                // ContainsKey too, so dangling links never reach the board.
                if (!nodes.ContainsKey(connectedId))
                {
                    Debug.LogWarning($"Node {node.id} references non-existent node {connectedId}");
                    continue;
                }
                
                // Create edge key to avoid duplicates
                string edgeKey = node.id < connectedId 
                    ? $"{node.id}-{connectedId}" 
                    : $"{connectedId}-{node.id}";
                
                if (createdEdges.Contains(edgeKey))
                    continue;
                
                CreateEdge(node.position, nodes[connectedId].position);
                createdEdges.Add(edgeKey);
            }
        }
    }
    
    void CreateEdge(Vector3 start, Vector3 end)
    {
        GameObject edgeObject = new GameObject("Edge");
        edgeObject.transform.parent = transform;
        
        LineRenderer line = edgeObject.AddComponent<LineRenderer>();
        if (edgeMaterial == null && defaultEdgeMaterial == null)
            defaultEdgeMaterial = CreateDefaultEdgeMaterial();
        line.material = edgeMaterial != null ? edgeMaterial : defaultEdgeMaterial;
        line.startWidth = edgeWidth;
        line.endWidth = edgeWidth;
        line.positionCount = 2;
        line.SetPosition(0, start);
        line.SetPosition(1, end);
        line.useWorldSpace = true;
        
        edges.Add(edgeObject);
    }
    
    Material CreateDefaultEdgeMaterial()
    {
        // Create a simple unlit material for the edges
        Material mat = new Material(Shader.Find("Sprites/Default"));
        mat.color = Color.white;
        return mat;
    }
    
    void PositionCamera()
    {
        if (nodes.Count == 0)
            return;
        
        // Find bounds of the graph
        Vector3 min = Vector3.positiveInfinity;
        Vector3 max = Vector3.negativeInfinity;
        foreach (var kvp in nodes)
        {
            Vector3 pos = kvp.Value.position;
            min = Vector3.Min(min, pos);
            max = Vector3.Max(max, pos);
        }

        // Calculate center
        graphCenter = (min + max) * 0.5f;

        // Calculate diagonal distance
        Vector3 size = max - min;
        float diagonal = size.magnitude;

        // Calculate optimal distance based on graph size and camera FOV
        Camera cam = Camera.main;
        float fov = cam != null ? cam.fieldOfView : 60f;
        // The distance at which half the bounds diagonal fits in half the vertical field of view.
        // For example, a diagonal of 2√12≈6.93 at 60° gives 3.46/tan 30°≈6.0.
        float optimalDistanceDiagonal = (diagonal / 2f) / Mathf.Tan((fov / 2f) * Mathf.Deg2Rad);
        
        // Padding factor applied to the distance
        float paddingFactor = 1.0f;
        // A graph with one node, or all nodes at one point, has diagonal 0. minZoomDistance keeps
        // the camera from sitting on the centre.
        currentDistance = Mathf.Max(optimalDistanceDiagonal * paddingFactor, minZoomDistance);

        // Update max zoom distance if graph is large
        maxZoomDistance = Mathf.Max(maxZoomDistance, currentDistance * 2f);

        // Clamp to zoom limits
        currentDistance = Mathf.Clamp(currentDistance, minZoomDistance, maxZoomDistance);

        // Initialize camera
        if (cam != null)
        {
            UpdateCameraTransform();
        }

        Debug.Log($"Graph bounds: {size}, Diagonal: {diagonal:F2}, Camera distance: {currentDistance:F2}");
    }
    
    void InitializeCamera()
    {
        Camera cam = Camera.main;
        if (cam == null)
            return;
        
        // Set initial camera rotation
        currentRotationX = 30f; // Vertical angle
        currentRotationY = 45f; // Horizontal angle
        
        // Clamp distance to zoom limits
        currentDistance = Mathf.Clamp(currentDistance, minZoomDistance, maxZoomDistance);
        
        UpdateCameraTransform();
    }
    
    void HandleCameraInput()
    {
        Camera cam = Camera.main;
        if (cam == null)
            return;

        // Mouse controls
        if (Input.GetMouseButtonDown(0)) // Left mouse button
        {
            lastMousePosition = Input.mousePosition;
            isDragging = true;
        }
        else if (Input.GetMouseButtonUp(0))
        {
            isDragging = false;
        }
        
        if (isDragging && Input.GetMouseButton(0))
        {
            Vector3 mouseDelta = Input.mousePosition - lastMousePosition;
            
            // Convert mouse movement to rotation
            float rotationDeltaX = mouseDelta.x / Screen.width;
            float rotationDeltaY = mouseDelta.y / Screen.height;
            
            // Apply rotation
            currentRotationY += rotationDeltaX * rotationSpeed;
            currentRotationX -= rotationDeltaY * rotationSpeed;
            
            // Clamp vertical rotation to prevent flipping
            currentRotationX = Mathf.Clamp(currentRotationX, -80f, 80f);
            
            lastMousePosition = Input.mousePosition;
        }
        
        // Zoom with mouse wheel
        float scrollInput = Input.GetAxis("Mouse ScrollWheel");
        if (scrollInput != 0f)
        {
            currentDistance -= scrollInput * zoomSpeed;
            currentDistance = Mathf.Clamp(currentDistance, minZoomDistance, maxZoomDistance);
        }
        
        // Touch controls for mobile
        if (Input.touchCount == 1)
        {
            // Single touch - rotation
            Touch touch = Input.GetTouch(0);
            
            if (touch.phase == TouchPhase.Began)
            {
                lastMousePosition = touch.position;
                isDragging = true;
            }
            else if (touch.phase == TouchPhase.Moved && isDragging)
            {
                Vector3 touchDelta = (Vector3)touch.position - lastMousePosition;
                
                float rotationDeltaX = touchDelta.x / Screen.width;
                float rotationDeltaY = touchDelta.y / Screen.height;
                
                currentRotationY += rotationDeltaX * rotationSpeed;
                currentRotationX -= rotationDeltaY * rotationSpeed;
                
                currentRotationX = Mathf.Clamp(currentRotationX, -80f, 80f);
                
                lastMousePosition = touch.position;
            }
            else if (touch.phase == TouchPhase.Ended)
            {
                isDragging = false;
            }
        }
        
        // Pinch to zoom for multi-touch
        if (Input.touchCount == 2)
        {
            Touch touch0 = Input.GetTouch(0);
            Touch touch1 = Input.GetTouch(1);
            
            float currentTouchDistance = Vector2.Distance(touch0.position, touch1.position);
            
            if (touch0.phase == TouchPhase.Moved || touch1.phase == TouchPhase.Moved)
            {
                // Zoom based on pinch
                // In the frame a finger lands, lastMousePosition still holds an earlier drag position.
                if (lastMousePosition != Vector3.zero && touch0.phase != TouchPhase.Began && touch1.phase != TouchPhase.Began) // Using lastMousePosition to store initial touch distance
                {
                    float previousTouchDistance = lastMousePosition.magnitude;
                    // The pinch change is divided by screen width so zoom speed does not depend on
                    // resolution. For example, fingers spreading from 200 to 300 pixels on a
                    // 1000-pixel screen give 0.1, which with zoomSpeed 2 pulls the camera 2 units
                    // closer.
                    float pinchDelta = (currentTouchDistance - previousTouchDistance) / Screen.width;
                    
                    currentDistance -= pinchDelta * zoomSpeed * 10f;
                    currentDistance = Mathf.Clamp(currentDistance, minZoomDistance, maxZoomDistance);
                }
            }
            
            // This overwrites the drag origin, so clearing isDragging stops a leftover one-finger
            // drag from rotating against a pinch-distance value.
            lastMousePosition = new Vector3(currentTouchDistance, 0, 0); // Store current touch distance
            isDragging = false;
        }
    }
    
    void UpdateCameraPosition()
    {
        Camera cam = Camera.main;
        if (cam == null)
            return;
        
        // Calculate desired camera position based on rotation
        Quaternion rotation = Quaternion.Euler(currentRotationX, currentRotationY, 0);
        Vector3 direction = rotation * Vector3.back;
        targetCameraPosition = graphCenter + direction * currentDistance;
        
        // Smoothly move camera to target position
        cam.transform.position = Vector3.SmoothDamp(
            cam.transform.position,
            targetCameraPosition,
            ref cameraVelocity,
            smoothTime
        );
        
        // Always look at the graph center
        cam.transform.LookAt(graphCenter);
    }
    
    void UpdateCameraTransform()
    {
        Camera cam = Camera.main;
        if (cam == null)
            return;
        
        Quaternion rotation = Quaternion.Euler(currentRotationX, currentRotationY, 0);
        Vector3 direction = rotation * Vector3.back;
        targetCameraPosition = graphCenter + direction * currentDistance;
        
        // Immediately set position for initial setup
        cam.transform.position = targetCameraPosition;
        cam.transform.LookAt(graphCenter);
        
        // Reset velocity for smooth camera movement
        cameraVelocity = Vector3.zero;
    }
    
    void ClearVisuals()
    {
        // Destroy node visuals
        foreach (var kvp in nodes)
        {
            if (kvp.Value.nodeObject != null)
                DestroyImmediate(kvp.Value.nodeObject);
        }
        
        // Destroy edge visuals
        foreach (GameObject edge in edges)
        {
            if (edge != null)
                DestroyImmediate(edge);
        }
        
        edges.Clear();
    }
    
    [ContextMenu("Reload Graph")]
    public void ReloadGraph()
    {
        // Nodes are cleared before reloading so ids missing from the new file do not carry over.
        // Their old visuals are destroyed first, while the dictionary still holds them.
        ClearVisuals();
        nodes.Clear();
        LoadGraphFromFile();
        GenerateVisuals();
    }
    
    void OnValidate()
    {
        // Regenerate visuals when properties change in inspector
        if (Application.isPlaying && nodes.Count > 0)
        {
            StartCoroutine(RegenerateVisualsNextFrame());
        }
    }
    
    System.Collections.IEnumerator RegenerateVisualsNextFrame()
    {
        yield return null; // Wait one frame for inspector to update
        GenerateVisuals();
    }
    
    public void OnNodeClicked(int nodeId)
    {
        if (!nodes.ContainsKey(nodeId))
        {
            Debug.LogWarning($"Clicked node {nodeId} not found!");
            return;
        }
        
        GraphNode node = nodes[nodeId];
        
        // Check if node is empty (can only place stones on empty nodes)
        if (node.nodeType != 0) // 0 = empty
        {
            Debug.Log($"Node {nodeId} is not empty! Current type: {node.nodeType}");
            return;
        }
        
        // Determine stone type based on whose turn it is
        int stoneType = isBlackTurn ? -1 : 1; // -1 = black, 1 = white
        int opposingStoneType = isBlackTurn ? 1 : -1;

        // Place the stone (temporarily for checking)
        node.nodeType = stoneType;
        
        HashSet<int> allCapturedNodes = new HashSet<int>();
        
        // Check all adjacent groups of the opposing color first
        foreach (int connectedId in node.connections)
        {
            if (nodes.ContainsKey(connectedId) && nodes[connectedId].nodeType == opposingStoneType)
            {
                HashSet<int> connectedGroup = GetGroup(connectedId);
                if (GetLibertiesOfGroup(connectedGroup) == 0)
                {
                    allCapturedNodes.UnionWith(connectedGroup);
                }
            }
        }
        
        // Check if our own group has liberties after captures
        HashSet<int> ourGroup = GetGroup(nodeId);
        // Captures are collected first. A move that leaves its own group with no liberties is
        // still allowed when it empties an enemy group, because ProcessCaptures then frees those
        // points.
        if (GetLibertiesOfGroup(ourGroup) == 0 && allCapturedNodes.Count == 0) // Only suicide if no captures
        {
            node.nodeType = 0; // Revert to empty
            Debug.Log($"Illegal move: Suicide! Cannot place stone on node {nodeId}");
            return;
        }
        
        // Process captures
        if (allCapturedNodes.Count > 0)
        {
            ProcessCaptures(allCapturedNodes, opposingStoneType);
        }
        
        // Update visual
        UpdateNodeVisual(node);
        
        if (isBlackTurn)
        {
            textMeshPro.text = "White's Turn";
        }
        else
        {
            textMeshPro.text = "Black's Turn";
        }
        
        // Switch turns
        isBlackTurn = !isBlackTurn;
        
        string playerName = stoneType == -1 ? "Black" : "White";
        string nextPlayer = isBlackTurn ? "Black" : "White";
        string captureInfo = allCapturedNodes.Count > 0 ? $" (captured {allCapturedNodes.Count} stones)" : "";
        Debug.Log($"{playerName} stone placed on node {nodeId}{captureInfo}. Next turn: {nextPlayer}");
        Debug.Log($"Prisoners - Black: {blackPrisoners}, White: {whitePrisoners}");
    }
    
    /// <summary>
    /// A breadth-first search over same-coloured stones connected to the start. An empty or unknown
    /// start gives an empty set.
    /// </summary>
    HashSet<int> GetGroup(int startNodeId)
    {
        if (!nodes.ContainsKey(startNodeId) || nodes[startNodeId].nodeType == 0)
            return new HashSet<int>();
        
        HashSet<int> group = new HashSet<int>();
        HashSet<int> visited = new HashSet<int>();
        Queue<int> queue = new Queue<int>();
        int targetType = nodes[startNodeId].nodeType;
        
        queue.Enqueue(startNodeId);
        visited.Add(startNodeId);
        
        while (queue.Count > 0)
        {
            int currentId = queue.Dequeue();
            group.Add(currentId);
            
            foreach (int connectedId in nodes[currentId].connections)
            {
                if (!visited.Contains(connectedId) && nodes.ContainsKey(connectedId) && nodes[connectedId].nodeType == targetType)
                {
                    visited.Add(connectedId);
                    queue.Enqueue(connectedId);
                }
            }
        }
        
        return group;
    }
    
    /// <summary>
    /// Liberties are distinct empty neighbours. A point shared by two stones in the group counts
    /// once.
    /// </summary>
    int GetLibertiesOfGroup(HashSet<int> group)
    {
        HashSet<int> liberties = new HashSet<int>();
        
        foreach (int nodeId in group)
        {
            foreach (int connectedId in nodes[nodeId].connections)
            {
                if (nodes.ContainsKey(connectedId) && nodes[connectedId].nodeType == 0) // Empty node
                {
                    liberties.Add(connectedId);
                }
            }
        }
        
        return liberties.Count;
    }
    
    void ProcessCaptures(HashSet<int> capturedNodes, int capturedStoneType)
    {
        foreach (int capturedId in capturedNodes)
        {
            if (nodes.ContainsKey(capturedId))
            {
                // Track prisoners
                if (capturedStoneType == -1) // Black stones captured
                {
                    blackPrisoners++;
                }
                else if (capturedStoneType == 1) // White stones captured
                {
                    whitePrisoners++;
                }
                
                nodes[capturedId].nodeType = 0; // Remove captured stone
                UpdateNodeVisual(nodes[capturedId]);
            }
        }
        
        Debug.Log($"Captured {capturedNodes.Count} {(capturedStoneType == -1 ? "black" : "white")} stones");
    }
    
    public bool IsLegalMove(int nodeId, int playerType)
    {
        if (!nodes.ContainsKey(nodeId) || nodes[nodeId].nodeType != 0)
            return false;
        
        // Temporarily place the stone
        nodes[nodeId].nodeType = playerType;
        // This relies on black being -1 and white being 1, so negating gives the opponent.
        int opposingType = -playerType;
        
        // Check captures first
        HashSet<int> capturedGroups = new HashSet<int>();
        foreach (int connectedId in nodes[nodeId].connections)
        {
            if (nodes.ContainsKey(connectedId) && nodes[connectedId].nodeType == opposingType)
            {
                HashSet<int> connectedGroup = GetGroup(connectedId);
                if (GetLibertiesOfGroup(connectedGroup) == 0)
                {
                    capturedGroups.UnionWith(connectedGroup);
                }
            }
        }
        
        // Check if our own group has liberties (only suicide if no captures)
        HashSet<int> ourGroup = GetGroup(nodeId);
        bool isSuicide = GetLibertiesOfGroup(ourGroup) == 0 && capturedGroups.Count == 0;
        
        // Restore original state
        nodes[nodeId].nodeType = 0;
        
        return !isSuicide;
    }
    
    // Method to get all legal moves for current player
    public List<int> GetLegalMoves()
    {
        List<int> legalMoves = new List<int>();
        int playerType = isBlackTurn ? -1 : 1;
        
        foreach (var kvp in nodes)
        {
            GraphNode node = kvp.Value;
            if (node.nodeType == 0 && IsLegalMove(kvp.Key, playerType))
            {
                legalMoves.Add(kvp.Key);
            }
        }
        
        return legalMoves;
    }
    
    /// <summary>
    /// Changing colour swaps the whole prefab, not a material. The position, parent, collider and
    /// click handler must be rebuilt on the new instance, or the point stops being clickable.
    /// </summary>
    void UpdateNodeVisual(GraphNode node)
    {
        if (node.nodeObject != null)
        {
            // Store current position and parent
            Vector3 position = node.nodeObject.transform.position;
            Transform parent = node.nodeObject.transform.parent;
            
            // Get existing click handler if any
            NodeClickHandler oldHandler = node.nodeObject.GetComponent<NodeClickHandler>();
            Collider oldCollider = node.nodeObject.GetComponent<Collider>();
            
            // Destroy old object
            DestroyImmediate(node.nodeObject);
            
            // Create new object with new prefab
            GameObject prefab = GetNodePrefab(node.nodeType);
            if (prefab != null)
            {
                node.nodeObject = Instantiate(prefab, position, Quaternion.identity, parent);
                node.nodeObject.name = $"Node_{node.id}";
                
                // Re-add collider if needed
                if (node.nodeObject.GetComponent<Collider>() == null)
                {
                    SphereCollider collider = node.nodeObject.AddComponent<SphereCollider>();
                    collider.radius = 0.6f;
                }
                
                // Re-add click handler
                NodeClickHandler newHandler = node.nodeObject.AddComponent<NodeClickHandler>();
                newHandler.Initialize(this, node.id);
            }
        }
    }
    
    [ContextMenu("Reset Board")]
    public void ResetBoard()
    {
        // Reset all nodes to empty
        foreach (var kvp in nodes)
        {
            GraphNode node = kvp.Value;
            node.nodeType = 0; // Empty
            UpdateNodeVisual(node);
        }
        
        isBlackTurn = true;
        blackPrisoners = 0;
        whitePrisoners = 0;
        Debug.Log("Board reset - Black to move");
    }
    
    /// <summary>
    /// Calculates the final score for the Go game using territory scoring
    /// </summary>
    /// <returns>ScoreResult containing detailed scoring breakdown</returns>
    public ScoreResult CalculateScore()
    {
        ScoreResult result = new ScoreResult();
        result.blackPrisoners = blackPrisoners;
        result.whitePrisoners = whitePrisoners;
        
        // Track visited nodes to avoid counting the same empty region multiple times
        HashSet<int> visitedNodes = new HashSet<int>();
        
        // Find all empty nodes and analyze each connected empty region
        List<int> emptyNodes = new List<int>();
        foreach (var kvp in nodes)
        {
            if (kvp.Value.nodeType == 0) // Empty node
            {
                emptyNodes.Add(kvp.Key);
            }
        }
        
        // Process each empty region to determine ownership
        foreach (int startNodeId in emptyNodes)
        {
            if (visitedNodes.Contains(startNodeId))
                continue;
                
            HashSet<int> emptyRegion = GetEmptyRegion(startNodeId);
            visitedNodes.UnionWith(emptyRegion);
            
            // Find which colors surround this empty region
            HashSet<int> surroundingColors = GetReachableColors(emptyRegion);
            
            // Assign territory based on surrounding colors
            if (surroundingColors.Count == 1)
            {
                int territoryOwner = 0;
                foreach (int color in surroundingColors)
                {
                    territoryOwner = color;
                    break;
                }
                    
                int territorySize = emptyRegion.Count;
                
                if (territoryOwner == -1) // Black territory
                {
                    result.blackTerritory += territorySize;
                }
                else if (territoryOwner == 1) // White territory
                {
                    result.whiteTerritory += territorySize;
                }
            }
            else if (surroundingColors.Count > 1)
            {
                // Neutral or contested territory
                result.neutralPoints += emptyRegion.Count;
            }
        }
        
        // Calculate final scores
        // Territory scoring: 1 point per territory square + 1 point per prisoner captured
        result.blackScore = result.blackTerritory + result.whitePrisoners; // Black captures = white stones taken by black
        result.whiteScore = result.whiteTerritory + result.blackPrisoners; // White captures = black stones taken by white
        
        // Debug output
        Debug.Log($"Score calculated: {result}");
        
        return result;
    }
    
    /// <summary>
    /// Finds all empty nodes connected to a starting empty node
    /// </summary>
    private HashSet<int> GetEmptyRegion(int startNodeId)
    {
        HashSet<int> emptyRegion = new HashSet<int>();
        HashSet<int> visited = new HashSet<int>();
        Queue<int> queue = new Queue<int>();
        
        if (!nodes.ContainsKey(startNodeId) || nodes[startNodeId].nodeType != 0)
            return emptyRegion;
            
        queue.Enqueue(startNodeId);
        visited.Add(startNodeId);
        
        while (queue.Count > 0)
        {
            int currentId = queue.Dequeue();
            emptyRegion.Add(currentId);
            
            foreach (int connectedId in nodes[currentId].connections)
            {
                if (!visited.Contains(connectedId) && 
                    nodes.ContainsKey(connectedId) && 
                    nodes[connectedId].nodeType == 0) // Empty node
                {
                    visited.Add(connectedId);
                    queue.Enqueue(connectedId);
                }
            }
        }
        
        return emptyRegion;
    }
    
    /// <summary>
    /// Finds all stone colors that directly touch the given empty region
    /// </summary>
    private HashSet<int> GetReachableColors(HashSet<int> emptyRegion)
    {
        HashSet<int> reachableColors = new HashSet<int>();
        
        foreach (int emptyNodeId in emptyRegion)
        {
            foreach (int connectedId in nodes[emptyNodeId].connections)
            {
                if (nodes.ContainsKey(connectedId))
                {
                    int nodeType = nodes[connectedId].nodeType;
                    
                    // Add stone colors (-1 = black, 1 = white)
                    if (nodeType == -1 || nodeType == 1)
                    {
                        reachableColors.Add(nodeType);
                    }
                    // Empty nodes are already part of the region, so we ignore them here
                }
            }
        }
        
        return reachableColors;
    }
    
    /// <summary>
    /// Displays the current score in the TextMeshPro UI component
    /// </summary>
    public void DisplayScore()
    {
        if (textMeshPro == null)
        {
            Debug.LogWarning("TextMeshPro component not assigned! Cannot display score.");
            return;
        }
        
        ScoreResult score = CalculateScore();
        
        // Format the score for display
        string scoreText = "SCORE\n" +
                          $"Black: {score.blackScore}\n" +
                          $"White: {score.whiteScore}\n" +
                          $"Neutral: {score.neutralPoints}";
                          
        textMeshPro.text = scoreText;
        
        Debug.Log($"Score Display Updated: {score}");
    }
}
