// A stand-in for Unity: mouse, wheel, touch and screen state that the host part sets for each frame.
namespace UnityEngine;

public enum TouchPhase
{
    Began,
    Moved,
    Ended
}

public struct Touch
{
    public Vector2 position;
    public TouchPhase phase;
}

public static class Input
{
    public static Vector3 mousePosition;
    public static bool leftButtonHeld;
    public static bool leftButtonPressed;
    public static bool leftButtonReleased;
    public static float scrollWheel;
    public static Touch[] touches = new Touch[0];

    public static bool GetMouseButton(int button) => button == 0 && leftButtonHeld;
    public static bool GetMouseButtonDown(int button) => button == 0 && leftButtonPressed;
    public static bool GetMouseButtonUp(int button) => button == 0 && leftButtonReleased;
    /// <summary>
    /// Other axes give 0 here; Unity reads real axes like Mouse X and throws for unknown names.
    /// </summary>
    public static float GetAxis(string axisName) => axisName == "Mouse ScrollWheel" ? scrollWheel : 0f;
    public static int touchCount => touches.Length;
    public static Touch GetTouch(int index) => touches[index];
}

public static class Screen
{
    public static int width = 1920;
    public static int height = 1080;
}
